/*
 * Adapts one image-processing layer, identified by _layerId, to the ILayer contract by forwarding
 * nearly every call to the shared MiplApi with that id and returning its answer unchanged. Edit
 * queries turn the api's EditInfo records into ImageEdit objects via CreateEdit, handing each one
 * the same api. The Create*Callback methods wrap this layer's handlers as native function pointers
 * and keep each delegate alive with a GCHandle. The handlers then pass native notifications on to
 * the layer's Raise* notifiers, converting statuses where needed. GC.KeepAlive(this) at the end of
 * most members keeps the layer reachable until the api call returns.
 */
using std;
using mipl;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Common.ImageProcessing.Primitives;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Parameters;

namespace ImageProcessing;

internal partial class Layer : BaseLayer, ILayer
{
    /// <summary>
    /// These are the native-callable signatures for the callbacks below.
    /// Marshal.GetFunctionPointerForDelegate builds each thunk from these parameter lists, so they
    /// must match what the native side invokes.
    /// </summary>
    private unsafe delegate void ToolRenderDelegate(int status, NativeToolRender* render);

    private delegate void EventDelegate();

    private unsafe delegate void MaskPreviewDelegate(NativeMaskPreview* preview);

    private delegate void CompletionDelegate(int status);

    private delegate void EraseDelegate(EImageInpaintStatus status);

    private delegate void ResetEditCollectionDelegate();

    private delegate void RestoreEditCollectionDelegate();

    private MiplApi _miplApi;
    /// <summary>
    /// This key is passed with every per-layer MiplApi call and exposed as Id. The layer's
    /// properties are read from and written to the api under this id rather than cached here.
    /// </summary>
    private string _layerId;

    /// <summary>
    /// Function-pointer slots, of the same nint type that the Create*Callback methods return.
    /// </summary>
    private nint _toolCallback;
    private nint _addEditCallback;
    private nint _setEditCallback;
    private nint _resetEditCollectionCallback;
    private nint _restoreEditCollectionCallback;
    private nint _eraseWiresCallback;
    private nint _eraseDustCallback;
    private nint _eraseMaskedCallback;

    private void ReleaseManagedResources()
    {
    }

    public override bool IsMonochrome
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            // Fetches the full metadata record on every read and keeps only the monochrome flag;
            // nothing is cached.
            ImgMetadata metadata = _miplApi.GetMetadata(_layerId);
            bool result = metadata.IsMonochrome;
            GC.KeepAlive(this);
            return result;
        }
    }

    /// <summary>
    /// disposing is true when called from Dispose() and false from a finalizer; managed resources are
    /// released only in the first case.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            ReleaseManagedResources();
        }
    }

    public sealed override void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
        // Comes after SuppressFinalize so the layer stays reachable until both calls have
        // completed.
        GC.KeepAlive(this);
    }

    public override void Disable()
    {
        _miplApi.DisableLayer(_layerId);
    }

    public override void Enable()
    {
        _miplApi.EnableLayer(_layerId);
    }

    public override void Remove()
    {
        _miplApi.RemoveLayer(_layerId);
    }

    public override void SetName(string name)
    {
        _miplApi.SetLayerName(_layerId, name);
        GC.KeepAlive(this);
    }

    /// <summary>
    /// The bool parameters carry the same U1 marshaling attributes as the other bool members. The
    /// values go straight into ImageEdit in the same order.
    /// </summary>
    private IEdit CreateEdit(string id, string name, [MarshalAs(UnmanagedType.U1)] bool isCurrent, [MarshalAs(UnmanagedType.U1)] bool isReseted,
        IReadOnlyCollection<PrettyName> prettyNames, [MarshalAs(UnmanagedType.U1)] bool hasMask, [MarshalAs(UnmanagedType.U1)] bool isLocked)
    {
        // Each edit gets the layer's MiplApi, so edits returned here call into the same api
        // instance as the layer.
        return new ImageEdit(id, name, isCurrent, isReseted, prettyNames, hasMask, isLocked, _miplApi);
    }

    public override void RemoveInactiveEdits()
    {
        _miplApi.RemoveInactiveEdits(_layerId);
        GC.KeepAlive(this);
    }

    public override void RemoveCurrentEdit()
    {
        _miplApi.RemoveCurrentEdit(_layerId);
        GC.KeepAlive(this);
    }

    public override void ResetCurrentEdit()
    {
        _miplApi.ResetCurrentEdit(_layerId);
        GC.KeepAlive(this);
    }

    public override void ResetEdit(string editId)
    {
        _miplApi.ResetEdit(_layerId, editId);
        GC.KeepAlive(this);
    }

    public override string StoreEdit(string editId)
    {
        string result = _miplApi.StoreEdit(_layerId, editId);
        GC.KeepAlive(this);
        return result;
    }

    public override string StoreEditFully(string editId)
    {
        string result = _miplApi.StoreEditFully(_layerId, editId);
        GC.KeepAlive(this);
        return result;
    }

    public override string StoreCurrentEdit()
    {
        string result = _miplApi.StoreCurrentEdit(_layerId);
        GC.KeepAlive(this);
        return result;
    }

    public override string StoreEditCollection()
    {
        string result = _miplApi.StoreEditCollection(_layerId);
        GC.KeepAlive(this);
        return result;
    }

    public override void ResurrectAndApplyEdit(string editId)
    {
        _miplApi.ResurrectAndApplyEdit(_layerId, editId);
        GC.KeepAlive(this);
    }

    public override IReadOnlyCollection<IEdit> GetEdits()
    {
        // Builds a new list on each call, with one ImageEdit per EditInfo in the order the api
        // yields them. An empty result from the api gives an empty list.
        IReadOnlyCollection<EditInfo> edits = _miplApi.GetEdits(_layerId);
        List<IEdit> list = new();
        // The explicit using disposes the enumerator even if CreateEdit throws partway through the
        // loop.
        using (IEnumerator<EditInfo> enumerator = edits.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                EditInfo current = enumerator.Current;

                string id = current.ID;
                string name = current.Name;
                bool isCurrent = current.IsCurrent;
                bool isReseted = current.IsReseted;
                // PrettyNames is passed by reference, so the edit shares the list object held by
                // the EditInfo.
                List<PrettyName> prettyNames = current.PrettyNames;
                bool hasMask = current.HasMask;
                bool isLocked = current.IsLocked;
                list.Add(CreateEdit(id, name, isCurrent, isReseted, prettyNames, hasMask, isLocked));
            }
        }

        GC.KeepAlive(this);
        return list;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool LayerSourceIsRawImage()
    {
        bool result = _miplApi.LayerSourceIsRawImage(_layerId);
        GC.KeepAlive(this);
        return result;
    }

    public override void FlipHorizontally()
    {
        _miplApi.FlipLayerHorizontally(_layerId);
        GC.KeepAlive(this);
    }

    public override void FlipVertically()
    {
        _miplApi.FlipLayerVertically(_layerId);
        GC.KeepAlive(this);
    }

    public override void SetTransform(MatrixData matrixData)
    {
        _miplApi.SetLayerTransformation(_layerId, matrixData);
        GC.KeepAlive(this);
    }

    public override MatrixData GetTransform()
    {
        MatrixData result = _miplApi.GetLayerTransformation(_layerId);
        GC.KeepAlive(this);
        return result;
    }

    public override MatrixData GetDefaultTransform()
    {
        MatrixData result = _miplApi.GetDefaultLayerTransformation(_layerId);
        GC.KeepAlive(this);
        return result;
    }

    /// <summary>
    /// No range check is made here; the float goes to the api as given.
    /// </summary>
    public override void SetOpacity(float opacity)
    {
        _miplApi.SetLayerOpacity(_layerId, opacity);
        GC.KeepAlive(this);
    }

    public override float GetOpacity()
    {
        float layerOpacity = _miplApi.GetLayerOpacity(_layerId);
        GC.KeepAlive(this);
        return layerOpacity;
    }

    public override void SetBlendMode(IMiplBlendMode blendMode)
    {
        _miplApi.SetLayerBlendMode(_layerId, blendMode);
        GC.KeepAlive(this);
    }

    public override IMiplBlendMode GetBlendMode()
    {
        IMiplBlendMode layerBlendMode = _miplApi.GetLayerBlendMode(_layerId);
        GC.KeepAlive(this);
        return layerBlendMode;
    }

    public override void ResetLayerProperties()
    {
        _miplApi.ResetLayerProperties(_layerId);
    }

    public override string StoreLayerProperties()
    {
        string result = _miplApi.StoreLayerProperties(_layerId);
        GC.KeepAlive(this);
        return result;
    }

    public override string StoreAdjustmentLayerState()
    {
        string result = _miplApi.StoreAdjustmentLayerState(_layerId);
        GC.KeepAlive(this);
        return result;
    }

    public override void RestoreAdjustmentLayerState(string stateId)
    {
        _miplApi.RestoreAdjustmentLayerState(_layerId, stateId);
        GC.KeepAlive(this);
    }

    public override void RestoreLayerProperties(string storedLayerPropertiesId)
    {
        _miplApi.RestoreLayerProperties(_layerId, storedLayerPropertiesId);
        GC.KeepAlive(this);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool HasDefaultProperties()
    {
        bool result = _miplApi.HasDefaultProperties(_layerId);
        GC.KeepAlive(this);
        return result;
    }

    public override void SetAutoScale(ScaleMode scaleMode)
    {
        _miplApi.SetAutoScaleForLayer(_layerId, scaleMode);
        GC.KeepAlive(this);
    }

    public override void BeginEraseModeOnLayer()
    {
        _miplApi.BeginEraseModeOnLayer(_layerId);
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Unlike BeginEraseModeOnLayer, this passes no layer id, so the api decides which layer the
    /// restore applies to.
    /// </summary>
    public override void RestoreMasked()
    {
        _miplApi.RestoreMasked();
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Also passes no layer id, so it acts on the api's erase mode as a whole.
    /// </summary>
    public override void FinishEraseMode()
    {
        _miplApi.FinishEraseMode();
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Returns the stored id without an api call.
    /// </summary>
    public override string Id => _layerId;

    public override void EnableCurrentEdit()
    {
        _miplApi.EnableCurrentEdit(_layerId);
        GC.KeepAlive(this);
    }

    public override void DisableCurrentEdit()
    {
        _miplApi.DisableCurrentEdit(_layerId);
        GC.KeepAlive(this);
    }

    public override IEdit GetCurrentEdit()
    {
        // A new ImageEdit is built on each call, so two calls give distinct instances even for the
        // same edit.
        EditInfo currentEdit = _miplApi.GetCurrentEdit(_layerId);

        string id = currentEdit.ID;
        string name = currentEdit.Name;
        bool isCurrent = currentEdit.IsCurrent;
        bool isReseted = currentEdit.IsReseted;
        List<PrettyName> prettyNames = currentEdit.PrettyNames;
        bool hasMask = currentEdit.HasMask;
        bool isLocked = currentEdit.IsLocked;
        IEdit result = CreateEdit(id, name, isCurrent, isReseted, prettyNames, hasMask, isLocked);
        GC.KeepAlive(this);
        return result;
    }

    public override Dictionary<string, List<IParameter>> GetParametersForCurrentEdit()
    {
        // The parameters are grouped by string key into lists and returned as the api gives them,
        // with no copy made here.
        Dictionary<string, List<IParameter>> parameters = _miplApi.GetParameters(_layerId);
        GC.KeepAlive(this);
        return parameters;
    }

    public override Dictionary<string, List<IParameter>> GetEditParameters(string editId)
    {
        Dictionary<string, List<IParameter>> editParameters = _miplApi.GetEditParameters(_layerId, editId);
        GC.KeepAlive(this);
        return editParameters;
    }

    public override IntSize GetSize()
    {
        IntSize originalSize = _miplApi.GetOriginalSize(_layerId);
        GC.KeepAlive(this);
        return originalSize;
    }

    public override ScaleMode GetOriginalScaleMode()
    {
        ScaleMode originalScaleMode = _miplApi.GetOriginalScaleMode(_layerId);
        GC.KeepAlive(this);
        return originalScaleMode;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool GetCurrentEditHasMask()
    {
        // Reads HasMask from the current edit's info instead of calling GetIsEditHasMask, so one
        // api call suffices.
        EditInfo currentEdit = _miplApi.GetCurrentEdit(_layerId);

        bool result = currentEdit.HasMask;
        GC.KeepAlive(this);
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool GetCurrentEditHasDefaultParameters()
    {
        // Makes two api calls: the first only supplies the current edit's ID, and the second
        // answers the question for that id.
        EditInfo currentEdit = _miplApi.GetCurrentEdit(_layerId);
        var result = _miplApi.GetEditHasDefaultParameters(_layerId, currentEdit.ID);
        GC.KeepAlive(this);
        return result;
    }

    public override void EnableEdit(string editId)
    {
        _miplApi.EnableEdit(_layerId, editId);
        GC.KeepAlive(this);
    }

    public override void DisableEdit(string editId)
    {
        _miplApi.DisableEdit(_layerId, editId);
        GC.KeepAlive(this);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool GetIsEditHasMask(string editId)
    {
        bool result = _miplApi.GetIsEditHasMask(_layerId, editId);
        GC.KeepAlive(this);
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool GetIsEditHasDefaultParameters(string editId)
    {
        bool editHasDefaultParameters = _miplApi.GetEditHasDefaultParameters(_layerId, editId);
        GC.KeepAlive(this);
        return editHasDefaultParameters;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool GetIsBinded()
    {
        bool isBinded = _miplApi.GetIsBinded(_layerId);
        GC.KeepAlive(this);
        return isBinded;
    }

    public override void Bind()
    {
        _miplApi.BindLayer(_layerId);
        GC.KeepAlive(this);
    }

    public override void Unbind()
    {
        _miplApi.UnbindLayer(_layerId);
        GC.KeepAlive(this);
    }

    public override List<Dictionary<string, List<IParameter>>> GetLayerParameters()
    {
        // Returns one dictionary per list entry, in the same shape that
        // GetParametersForCurrentEdit returns. SetLayerParameters takes this shape back.
        List<Dictionary<string, List<IParameter>>> layerParameters = _miplApi.GetLayerParameters(_layerId);
        GC.KeepAlive(this);
        return layerParameters;
    }

    public override void SetLayerParameters(List<Dictionary<string, List<IParameter>>> parameters)
    {
        _miplApi.SetLayerParameters(_layerId, parameters);
        GC.KeepAlive(this);
    }

    public override void SetLayerParametersToDefault()
    {
        _miplApi.SetLayerParametersToDefault(_layerId);
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Wraps RaiseToolRenderChanged in a delegate and returns a native function pointer to it.
    /// GCHandle.Alloc keeps the delegate reachable after this method returns. Without it, the GC
    /// could collect the delegate while native code still holds the pointer, and a later callback
    /// would jump into freed memory.
    /// </summary>
    private unsafe nint CreateToolRenderCallback()
    {
        ToolRenderDelegate toolRenderDelegate = RaiseToolRenderChanged;
        GCHandle.Alloc(toolRenderDelegate);
        nint functionPointerForDelegate = Marshal.GetFunctionPointerForDelegate(toolRenderDelegate);
        GC.KeepAlive(this);
        return functionPointerForDelegate;
    }

    /// <summary>
    /// Follows the same pattern as CreateToolRenderCallback, but the add-edit notification reuses
    /// the tool-render signature. Native code therefore supplies a status and a NativeToolRender
    /// pointer here too.
    /// </summary>
    private unsafe nint CreateAddEditCallback()
    {
        ToolRenderDelegate toolRenderDelegate = RaiseAddEditChanged;
        GCHandle.Alloc(toolRenderDelegate);
        nint functionPointerForDelegate = Marshal.GetFunctionPointerForDelegate(toolRenderDelegate);
        GC.KeepAlive(this);
        return functionPointerForDelegate;
    }

    private nint CreateSetEditCallback()
    {
        // A completion-shaped callback: native code passes only an int status, which
        // RaiseSetCurrentEditChanged forwards unchanged.
        CompletionDelegate setCurrentEditChangedDelegate = RaiseSetCurrentEditChanged;
        GCHandle.Alloc(setCurrentEditChangedDelegate);
        nint functionPointerForDelegate = Marshal.GetFunctionPointerForDelegate(setCurrentEditChangedDelegate);
        GC.KeepAlive(this);
        return functionPointerForDelegate;
    }

    private nint CreateEraseWiresCallback()
    {
        // The three erase callbacks share EraseDelegate and differ only in which handler they
        // target.
        EraseDelegate eraseWiresDelegate = RaiseMiplEraseWiresRequested;
        GCHandle.Alloc(eraseWiresDelegate);
        nint functionPointerForDelegate = Marshal.GetFunctionPointerForDelegate(eraseWiresDelegate);
        GC.KeepAlive(this);
        return functionPointerForDelegate;
    }

    private nint CreateEraseDustCallback()
    {
        EraseDelegate eraseDustDelegate = RaiseMiplEraseDustRequested;
        GCHandle.Alloc(eraseDustDelegate);
        nint functionPointerForDelegate = Marshal.GetFunctionPointerForDelegate(eraseDustDelegate);
        GC.KeepAlive(this);
        return functionPointerForDelegate;
    }

    private nint CreateEraseMaskedCallback()
    {
        EraseDelegate eraseMaskedDelegate = RaiseMiplEraseMaskedRequested;
        GCHandle.Alloc(eraseMaskedDelegate);
        nint functionPointerForDelegate = Marshal.GetFunctionPointerForDelegate(eraseMaskedDelegate);
        GC.KeepAlive(this);
        return functionPointerForDelegate;
    }

    private nint CreateResetEditCollectionCallback()
    {
        // The edit-collection reset and restore callbacks take no parameters. They use separate
        // delegate types with the same empty signature.
        ResetEditCollectionDelegate resetEditCollectionDelegate = RaiseEditCollectionReseted;
        GCHandle.Alloc(resetEditCollectionDelegate);
        nint functionPointerForDelegate = Marshal.GetFunctionPointerForDelegate(resetEditCollectionDelegate);
        GC.KeepAlive(this);
        return functionPointerForDelegate;
    }

    private nint CreateRestoreEditCollectionCallback()
    {
        RestoreEditCollectionDelegate restoreEditCollectionDelegate = RaiseEditCollectionRestored;
        GCHandle.Alloc(restoreEditCollectionDelegate);
        nint functionPointerForDelegate = Marshal.GetFunctionPointerForDelegate(restoreEditCollectionDelegate);
        GC.KeepAlive(this);
        return functionPointerForDelegate;
    }

    /// <summary>
    /// Called from native code through the pointer made in CreateSetEditCallback.
    /// </summary>
    private void RaiseSetCurrentEditChanged(int status)
    {
        RaiseCurrentEditStatusChanged(status);
    }

    private void RaiseMiplEraseWiresRequested(EImageInpaintStatus status)
    {
        // The enum cast keeps the numeric value, so each EImageInpaintStatus member must have the
        // same number as the InpaintTaskStatus member it stands for. An unmatched value passes
        // through as an unnamed InpaintTaskStatus. The same holds for the dust and masked handlers
        // below.
        RaiseEraseWiresRequested((InpaintTaskStatus)status);
        GC.KeepAlive(this);
    }

    private void RaiseMiplEraseDustRequested(EImageInpaintStatus status)
    {
        RaiseEraseDustRequested((InpaintTaskStatus)status);
        GC.KeepAlive(this);
    }

    private void RaiseMiplEraseMaskedRequested(EImageInpaintStatus status)
    {
        RaiseEraseMaskedRequested((InpaintTaskStatus)status);
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Forwards to RaiseEditRestored with no data.
    /// </summary>
    private void RaiseParamEditRestored()
    {
        RaiseEditRestored();
    }

    /// <summary>
    /// Target of the pointer from CreateResetEditCollectionCallback; it only renames the
    /// notification.
    /// </summary>
    private void RaiseEditCollectionReseted()
    {
        RaiseResetEditCollection();
    }

    /// <summary>
    /// Target of the pointer from CreateRestoreEditCollectionCallback.
    /// </summary>
    private void RaiseEditCollectionRestored()
    {
        RaiseRestoreEditCollection();
    }
}
