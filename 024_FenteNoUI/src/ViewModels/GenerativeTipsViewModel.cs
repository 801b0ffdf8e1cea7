/*
 * Shows translated tips in a random order, and a timer moves to the next tip every 15 seconds.
 * StartShow shuffles the tip numbers, replaces any earlier timer, fills Tips and selects the first
 * tip. It then starts a repeating timer that advances SelectedIndex on the dispatcher and wraps to
 * the start. Setting SelectedIndex restarts the timer, so picking a tip by hand delays the next
 * change. The class also offers commands that open the terms-of-use and privacy-policy links.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;

namespace FenteNo.UI.ViewModels
{
	public class GenerativeTipsViewModel : ObservableItem
	{
		/// <summary>
		/// 15 * 1000 = 15000 ms between automatic tip changes.
		/// </summary>
		private const int TimerIntervalMilliseconds = 15 * 1000;

		private readonly IOnlineUrlsBase _onlineUrls;
		private readonly IDispatcher _dispatcher;

		/// <summary>
		/// Holds 1-based tip numbers in shuffled order; GetTip maps them back to list entries.
		/// </summary>
		private readonly List<int> _tipsRandomOrder = new List<int>();
		private readonly List<string> _tipsList;

		private int _currentTipIndex;

        private System.Timers.Timer _timer;

        private ObservableCollection<string> _tips = new ObservableCollection<string>();

		private int _selectedIndex;

		private Dictionary<string, DelegateCommand> _links;
		private DelegateCommand _openPrivacyPolicyLinkCommand;
		private DelegateCommand _openTermsOfUseLinkCommand;

		#region Properties

		public int MaxCountTips { get; }

		public DelegateCommand OpenPrivacyPolicyLinkCommand => _openPrivacyPolicyLinkCommand ?? (_openPrivacyPolicyLinkCommand = new DelegateCommand(OpenPrivacyPolicyLinkCommandExecute));

		public DelegateCommand OpenTermsOfUseLinkCommand => _openTermsOfUseLinkCommand ?? (_openTermsOfUseLinkCommand = new DelegateCommand(OpenTermsOfUseLinkCommandExecute));

		public Dictionary<string, DelegateCommand> Links
		{
			get
			{
				return _links;
			}
			set
			{
				SetProperty(ref _links, value);
			}
		}

		public ObservableCollection<string> Tips
		{
			get
			{
				return _tips;
			}
			set
			{
				SetProperty(ref _tips, value);
			}
		}

		public int SelectedIndex
		{
			get
			{
				return _selectedIndex;
			}
			set
			{
				SetProperty(ref _selectedIndex, value);
				// Stop then Start restarts the full interval from this selection.
				_timer?.Stop();
				_timer?.Start();
			}
		}

		#endregion

		public event Action TipsShowed;

		#region CTOR

		public GenerativeTipsViewModel(IOnlineUrls onlineUrls, IDispatcher dispatcher, List<string> tipsList)
		{
			_onlineUrls = onlineUrls;
			_dispatcher = dispatcher;
			_tipsList = tipsList;
			MaxCountTips = _tipsList.Count;

			// Link captions are translated once, when the view model is built.
			Links = new Dictionary<string, DelegateCommand>
			{
				{ TranslatorExtension.Translate("GDPR.terms"),  OpenPrivacyPolicyLinkCommand },
				{ TranslatorExtension.Translate("GDPR.conditions"), OpenTermsOfUseLinkCommand }
			};
		}

		#endregion

		public void StartShow()
		{
			GenerateRandomOrderList();
			// Disposes any timer from an earlier show before a new one is made.
			FinishShow();
			_currentTipIndex = 0;
			FillTipList();
			SelectedIndex = _currentTipIndex;

			_timer = new System.Timers.Timer
			{
				Interval = TimerIntervalMilliseconds,
				AutoReset = true
			};
			_timer.Elapsed += (sender, args) =>
			{
				_dispatcher.Invoke(() =>
				{
					// With 6 tips, index 5 wraps to 0 and index 2 goes to 3. The change runs on
					// the dispatcher because the timer fires on a pool thread.
					_currentTipIndex = SelectedIndex < MaxCountTips - 1 ? SelectedIndex + 1 : 0;
					SelectedIndex = _currentTipIndex;
				});
			};
			_timer.Start();

			TipsShowed?.Invoke();
		}

		public void FinishShow()
		{
			if (_timer != null)
			{
				_timer.Stop();
				_timer.Dispose();
				_timer = null;
			}
		}

		private void FillTipList()
		{
			Tips.Clear();
			foreach (var tipIndex in _tipsRandomOrder)
			{
				Tips.Add(GetTip(tipIndex));
			}
		}

		/// <summary>
		/// Numbers 1 to 6 map to list entries 0 to 5; any other number gives an empty string.
		/// </summary>
		private string GetTip(int index)
		{
			switch (index)
			{
				case 1:
					return _tipsList[0].Translate();
				case 2:
					return _tipsList[1].Translate();
				case 3:
					return _tipsList[2].Translate();
				case 4:
					return _tipsList[3].Translate();
				case 5:
					return _tipsList[4].Translate();
				case 6:
					return _tipsList[5].Translate();
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Draws numbers from 1 to MaxCountTips until it finds an unused one, which yields a
		/// permutation such as 3, 1, 2 for three tips. With no tips the list stays empty.
		/// </summary>
		private void GenerateRandomOrderList()
		{
			_tipsRandomOrder.Clear();

			var random = new Random();
			int generatedNumber;

			for (var i = 0; i < MaxCountTips; i++)
			{
				do
				{
					generatedNumber = random.Next(1, MaxCountTips + 1);
				} while (_tipsRandomOrder.Contains(generatedNumber));
				_tipsRandomOrder.Add(generatedNumber);
			}
		}

		private void OpenTermsOfUseLinkCommandExecute()
		{
			UrlManager.OpenUrl(_onlineUrls.GenerativeTermsOfUse, isLocalWin: false, isLocalMac: false);
		}

		private void OpenPrivacyPolicyLinkCommandExecute()
		{
			UrlManager.OpenUrl(_onlineUrls.GenerativePrivacyPolicy, isLocalWin: false, isLocalMac: false);
		}
	}
}
