using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Primitives;

namespace ImageProcessing;

internal partial class Layer
{
    private nint _maskPreviewCallback;

    /// <summary>
    /// Wraps the engine's layer. The engine reports back about it through function pointers to
    /// the Raise methods; a later wrapper of the same layer takes them over. The engine itself
    /// knows whether the layer is an adjustment layer, so the wrapper keeps no flag of it.
    /// </summary>
    internal Layer(string layerId, MiplApi miplApi, bool isAdjustmentLayer)
    {
        _layerId = layerId ?? throw new ArgumentNullException(nameof(layerId));
        _miplApi = miplApi ?? throw new ArgumentNullException(nameof(miplApi));
        _toolCallback = CreateToolRenderCallback();
        _addEditCallback = CreateAddEditCallback();
        _setEditCallback = CreateSetEditCallback();
        _resetEditCollectionCallback = CreateResetEditCollectionCallback();
        _restoreEditCollectionCallback = CreateRestoreEditCollectionCallback();
        _eraseWiresCallback = CreateEraseWiresCallback();
        _eraseDustCallback = CreateEraseDustCallback();
        _eraseMaskedCallback = CreateEraseMaskedCallback();
        _maskPreviewCallback = CreateMaskPreviewCallback();
        _miplApi.SetLayerCallbacks(layerId, new mipl.LayerCallbacks
        {
            ToolRender = _toolCallback,
            AddEdit = _addEditCallback,
            SetEdit = _setEditCallback,
            ResetEditCollection = _resetEditCollectionCallback,
            RestoreEditCollection = _restoreEditCollectionCallback,
            EraseWires = _eraseWiresCallback,
            EraseDust = _eraseDustCallback,
            EraseMasked = _eraseMaskedCallback,
            MaskPreview = _maskPreviewCallback
        });
    }

    /// <summary>
    /// Applies the tool to the layer as a new edit, which becomes the current one.
    /// </summary>
    public IEdit CreateEdit(ToolDescription toolDescription)
    {
        EditInfo edit = _miplApi.CreateEdit(_layerId, toolDescription);
        IEdit result = CreateEdit(edit.ID, edit.Name, edit.IsCurrent, edit.IsReseted, edit.PrettyNames, edit.HasMask, edit.IsLocked);
        GC.KeepAlive(this);
        return result;
    }

    public void SetCurrentEdit(string editId)
    {
        _miplApi.SetCurrentEdit(_layerId, editId);
        GC.KeepAlive(this);
    }

    public void SetEffectParameter(string editId, string effectName, string paramName, float newValue, object optionalData)
    {
        _miplApi.SetEffectParameter(_layerId, editId, effectName, paramName, newValue, optionalData);
        GC.KeepAlive(this);
    }

    public void SetEffectParameters(string editId, List<Tuple<string, string, float>> parameters)
    {
        _miplApi.SetEffectParameters(_layerId, editId, parameters);
        GC.KeepAlive(this);
    }

    public void ResetEditCollection()
    {
        _miplApi.ResetEditCollection(_layerId);
        GC.KeepAlive(this);
    }

    public void RestoreEditCollection(string editCollectionId)
    {
        _miplApi.RestoreEditCollection(_layerId, editCollectionId);
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Puts a stored copy of the edit's parameters back; false when the engine holds no such
    /// copy of that edit.
    /// </summary>
    public Task<bool> RestoreEditAsync(string editId, string editStateId)
    {
        bool result = _miplApi.RestoreEdit(_layerId, editId, editStateId);
        GC.KeepAlive(this);
        return Task.FromResult(result);
    }

    /// <summary>
    /// As RestoreEditAsync, with the edit's masks too; the copy must come from StoreEditFully.
    /// </summary>
    public Task<bool> RestoreEditFullyAsync(string editId, string editStateId)
    {
        bool result = _miplApi.RestoreEditFully(_layerId, editId, editStateId);
        GC.KeepAlive(this);
        return Task.FromResult(result);
    }

    /// <summary>
    /// Erases the dust spots the engine finds on the layer's image; EraseDustRequested tells how
    /// it went.
    /// </summary>
    public override void EraseDust()
    {
        _miplApi.EraseDust(_layerId);
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Erases the wires the engine finds on the layer's image; EraseWiresRequested tells how it
    /// went.
    /// </summary>
    public override void EraseWires()
    {
        _miplApi.EraseWires(_layerId);
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Fills what erase mode marked on the layer from its surroundings; EraseMaskedRequested
    /// tells how it went.
    /// </summary>
    public override void EraseMasked()
    {
        _miplApi.EraseMasked(_layerId);
        GC.KeepAlive(this);
    }

    /// <summary>
    /// As the other callbacks of the layer, the delegate is rooted for the life of the process.
    /// </summary>
    private unsafe nint CreateMaskPreviewCallback()
    {
        MaskPreviewDelegate maskPreviewDelegate = RaiseMaskPreviewChanged;
        GCHandle.Alloc(maskPreviewDelegate);
        nint functionPointerForDelegate = Marshal.GetFunctionPointerForDelegate(maskPreviewDelegate);
        GC.KeepAlive(this);
        return functionPointerForDelegate;
    }

    /// <summary>
    /// The preview of the layer's mask (white where masked) shows the whole layer.
    /// </summary>
    private unsafe void RaiseMaskPreviewChanged(std.NativeMaskPreview* preview)
    {
        IntSize size = _miplApi.GetOriginalSize(_layerId);
        RaisePreviewChanged(CreatedImageInfo.CopyGrey(preview->Pointer, new IntRect(0, 0, size.Width, size.Height)));
    }

    private unsafe void RaiseToolRenderChanged(int status, std.NativeToolRender* render)
    {
        RaiseToolProcessingStatusChanged(ProcessingType.EffectParamRendered, (ProcessingStatusEnum)status, Marshal.PtrToStringUTF8((nint)render->ToolName));
    }

    private unsafe void RaiseAddEditChanged(int status, std.NativeToolRender* render)
    {
        RaiseToolProcessingStatusChanged(ProcessingType.EffectApplied, (ProcessingStatusEnum)status, Marshal.PtrToStringUTF8((nint)render->ToolName));
    }
}
