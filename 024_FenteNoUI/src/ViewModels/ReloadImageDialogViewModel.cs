/*
 * Shows a recovery dialog after an image fails to process, then runs the caller's action for
 * whichever recovery option the user picks. The constructor builds the translated message from the
 * failing file name. Init then maps each dictionary entry to a button label and its action,
 * requires the close-app and move-to-trash entries, and picks the default button. Each command
 * sets DialogResult to true on the Window passed as its parameter, then calls its action with the
 * failing model taken from the event args.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using Common.Core.Interfaces;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using FenteNo.DAM.Core.Models;
using FenteNo.MainContent.Enums;

namespace FenteNo.UI.ViewModels
{
	public class ReloadImageDialogViewModel : ObservableItem
	{
		private Action<IDAMImageModel> _removeSingleStepAction;
		private Action<IDAMImageModel> _removeAllStepsAction;
		private Action<IDAMImageModel> _moveImageToTrashAction;
		private Action<IDAMImageModel> _closeApplicationAction;
		private IPropagateExceptionEventArgs<IDAMImageModel> _args;
		private string _message;
		private string _removeCurrentText;
		private string _removeAllText;
		private string _moveToTrashText;
		private string _closeAllText;
		private bool _isRemoveCurrentDefault = true;
		private bool _isMoveToTrashDefault;

		private DelegateCommand<Window> _removeCurrentStepAndReload;
		private DelegateCommand<Window> _removeAllStatesAndReload;
		private DelegateCommand<Window> _moveImageToTrash;
		private DelegateCommand<Window> _closeApp;

		/// <summary>
		/// args must not be null, because its FileName is read here and its Model is passed to
		/// every action later.
		/// </summary>
		public ReloadImageDialogViewModel(IPropagateExceptionEventArgs<IDAMImageModel> args,
			Dictionary<ReloadDialogResultEnum, (string text, Action<IDAMImageModel> reloadAction)> resultActions)
		{
			if (resultActions == null)
			{
				throw new ArgumentNullException(nameof(resultActions));
			}

			_args = args;
			Message = new StringBuilder(TranslatorExtension.Translate("Something bad happened while processing image: "))
				.Append(Environment.NewLine)
				.Append(args.FileName)
				.Append(Environment.NewLine)
				.Append(TranslatorExtension.Translate("Try to recover it back to normal?"))
				.ToString();
			Init(resultActions);
		}

		#region Properties

		public string Message
		{
			get { return _message; }
			set
			{
				if (!Equals(_message, value))
				{
					_message = value;
					RaisePropertyChanged(nameof(Message));
				}
			}
		}

		public bool IsRemoveCurrentDefault
		{
			get => _isRemoveCurrentDefault;
			set => SetProperty(ref _isRemoveCurrentDefault, value);
		}

		public bool IsMoveToTrashDefault
		{
			get => _isMoveToTrashDefault;
			set => SetProperty(ref _isMoveToTrashDefault, value);
		}

		public string RemoveCurrentText
		{
			get { return _removeCurrentText; }
			set { SetProperty(ref _removeCurrentText, value); }
		}

		public string RemoveAllText
		{
			get { return _removeAllText; }
			set { SetProperty(ref _removeAllText, value); }
		}

		public string MoveToTrashText
		{
			get { return _moveToTrashText; }
			set { SetProperty(ref _moveToTrashText, value); }
		}
		
		public string CloseAllText
		{
			get { return _closeAllText; }
			set { SetProperty(ref _closeAllText, value); }
		}
		
		/// <summary>
		/// Created once on first read. It can execute only when a RemoveCurrentState entry was
		/// supplied, so the button is disabled otherwise.
		/// </summary>
		public DelegateCommand<Window> RemoveCurrentStepAndReloadCommand
			=> _removeCurrentStepAndReload ?? (_removeCurrentStepAndReload = new DelegateCommand<Window>(RemoveCurrentState, _ => _removeSingleStepAction != null));

		public DelegateCommand<Window> RemoveAllStatesAndReloadCommand
			=> _removeAllStatesAndReload ?? (_removeAllStatesAndReload = new DelegateCommand<Window>(RemoveAllStates, _ => _removeAllStepsAction != null));

		/// <summary>
		/// No can-execute check is needed here, because Init throws unless a close-app action
		/// exists. The same holds for MoveToTrashCommand and the move-to-trash action.
		/// </summary>
		public DelegateCommand<Window> CloseAppCommand
			=> _closeApp ?? (_closeApp = new DelegateCommand<Window>(CloseApplication));

		public DelegateCommand<Window> MoveToTrashCommand
			=> _moveImageToTrash ?? (_moveImageToTrash = new DelegateCommand<Window>(MoveImageToTrash));

		#endregion


		#region Private functions

		/// <summary>
		/// Keys are unique because the input is a dictionary, and an entry whose key matches no
		/// case is skipped. The null checks run after the loop, so an entry that is present but has
		/// a null action counts as missing.
		/// </summary>
		private void Init(Dictionary<ReloadDialogResultEnum, (string text, Action<IDAMImageModel> reloadAction)> actions)
		{
			foreach (var action in actions)
			{
				switch (action.Key)
				{
					case ReloadDialogResultEnum.CloseApp:
						CloseAllText = action.Value.text;
						_closeApplicationAction = action.Value.reloadAction;
						break;
					case ReloadDialogResultEnum.MoveImageToTrash:
						MoveToTrashText = action.Value.text;
						_moveImageToTrashAction = action.Value.reloadAction;
						break;
					case ReloadDialogResultEnum.RemoveAllStates:
						RemoveAllText = action.Value.text;
						_removeAllStepsAction = action.Value.reloadAction;
						break;
					case ReloadDialogResultEnum.RemoveCurrentState:
						RemoveCurrentText = action.Value.text;
						_removeSingleStepAction = action.Value.reloadAction;
						break;
				}
			}

			// Close-app and move-to-trash are the two required options. If either is absent,
			// construction fails with ArgumentException.
			if (_closeApplicationAction == null)
			{
				throw new ArgumentException(nameof(actions));
			}

			if (_moveImageToTrashAction == null)
			{
				throw new ArgumentException(nameof(actions));
			}

			// Without a remove-current-step option, the default button moves from that option to
			// move-to-trash.
			if (_removeSingleStepAction == null)
			{
				IsRemoveCurrentDefault = false;
				IsMoveToTrashDefault = true;
			}
		}

		/// <summary>
		/// The view must pass its own dialog window as the command parameter. DialogResult is set
		/// before the chosen action runs, and the other three handlers follow the same order.
		/// </summary>
		private void RemoveCurrentState(Window window)
		{
			window.DialogResult = true;
			_removeSingleStepAction(_args.Model);
		}

		private void RemoveAllStates(Window window)
		{
			window.DialogResult = true;
			// The RemoveAllStates action is optional; without it the command cannot execute.
			_removeAllStepsAction(_args.Model);
		}

		private void MoveImageToTrash(Window window)
		{
			window.DialogResult = true;
			_moveImageToTrashAction(_args.Model);
		}

		private void CloseApplication(Window window)
		{
			window.DialogResult = true;
			_closeApplicationAction(_args.Model);
		}

		#endregion
	}
}
