/*
 * Keeps a tree of navigation nodes in step with the open catalog, driven by DBManager's open and
 * close events. Built-in smart filters sit under the Favorites root, with derived children:
 * calendar periods under All Photos, years under On This Day, recent imports, user shortcuts, and
 * a separate folder tree. Each catalog change reruns Refresh under _refreshSync, which reapplies
 * every filter rule and matches derived children by id, so existing nodes and their selection
 * survive. The current node is kept in settings. Its filtered, sorted images go to the gallery as
 * a full replacement, or as a removal when only removals happened.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Common.Infrastructure.Extensions;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.EventArgs;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Core.Models.Nodes.SmartFilters;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Infrastructure.DataModels;
using FenteNo.DAM.Infrastructure.Enums;
using Prism.Events;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// The open catalog as a tree of nodes: the shortcuts (with All Photos by year, month and day,
    /// the recent imports and edits, On This Day and the user's own shortcuts), kept in step with
    /// the catalog's images. It knows the node shown now and hands the gallery that node's images,
    /// sorted and filtered.
    /// </summary>
    public class NodeManager : INodeManager
    {
        /// <summary>
        /// Identifiers given to the four period children built under Recent Edits, in the order
        /// Today, Yesterday, This Week, This Month.
        /// </summary>
        public const string RecentEditsTodayIdentifier = "recent_edits_today";
        public const string RecentEditsYesterdayIdentifier = "recent_edits_yesterday";
        public const string RecentEditsWeekIdentifier = "recent_edits_week";
        public const string RecentEditsMonthIdentifier = "recent_edits_month";

        /// <summary>
        /// Calendar node ids are this base plus year·10000 + month·100 + day; year Y, month 3, day
        /// 7 gives the base + Y·10000 + 307, and the month node alone gives + Y·10000 + 300.
        /// </summary>
        private const long CalendarIdBase = 1_000_000_000;
        /// <summary>
        /// On This Day children are this base plus the capture year.
        /// </summary>
        private const long OnThisDayIdBase = 2_000_000_000;
        /// <summary>
        /// Recent import children are this base plus the import's id.
        /// </summary>
        private const long RecentImportIdBase = 3_000_000_000;
        /// <summary>
        /// A user shortcut's id is this base plus the id of the node it points to.
        /// </summary>
        private const long UserShortcutIdBase = 10_000_000_000;
        /// <summary>
        /// The folders' root has this id; each folder has this base + 1 + a 32-bit hash of its
        /// path. The highest of these is 9,294,967,296, below UserShortcutIdBase.
        /// </summary>
        private const long FolderIdBase = 5_000_000_000;
        /// <summary>
        /// The four Recent Edits period children get -100, -101, -102 and -103.
        /// </summary>
        private const long RecentEditsIdBase = -100;
        private const int RecentImportsCount = 10;
        /// <summary>
        /// The window for both Recent Edits and the recent imports: thirty days back from the
        /// moment the time is taken.
        /// </summary>
        private static readonly TimeSpan RecentPeriod = TimeSpan.FromDays(30);

        /// <summary>
        /// Guards the catalog, the roots, the filter map, the initialized flag and the
        /// AllNodesInitialized handlers.
        /// </summary>
        private readonly object _sync = new();
        /// <summary>
        /// Serializes Refresh with the gallery updates that follow it, since catalog changes can
        /// arrive on several threads.
        /// </summary>
        private readonly object _refreshSync = new();
        private readonly DBManager _dbManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDAMSettings _settings;
        private readonly Dictionary<DefaultSmartFiltersEnum, SmartFilterNodeModel> _smartFilters = new();
        private DAMCatalog _catalog;
        /// <summary>
        /// Handlers are kept here by hand so that adding one can check _isInitialized under the
        /// same lock.
        /// </summary>
        private Action _allNodesInitialized;
        private bool _isInitialized;
        /// <summary>
        /// The list last handed to the gallery; UpdateShownImages compares against it to find what
        /// left or arrived.
        /// </summary>
        private List<IDAMImageModel> _shownImages = new();
        /// <summary>
        /// Its token goes with each published list and is cancelled when the next list is
        /// published, so consumers can drop work on a stale list.
        /// </summary>
        private CancellationTokenSource _publishCancellation = new();
        /// <summary>
        /// Replaced on each catalog open; StopLoadFolders cancels the one in use.
        /// </summary>
        private CancellationTokenSource _loadCancellation = new();

        public NodeManager(DBManager dbManager, IEventAggregator eventAggregator, IDAMSettings settings)
        {
            _dbManager = dbManager;
            _eventAggregator = eventAggregator;
            _settings = settings;
            _dbManager.CatalogOpened += OnCatalogOpened;
            _dbManager.CatalogClosed += OnCatalogClosed;
            // Prism's keepSubscriberReferenceAlive is true, so the aggregator holds this handler
            // strongly, and it runs on the publisher's thread.
            _eventAggregator.GetEvent<SelectedNodeModelChanged>().Subscribe(SetCurrentNode, ThreadOption.PublisherThread, true);
            // A catalog opened before this manager was made never raised CatalogOpened here, so
            // its tree is built now.
            if (_dbManager.Catalog != null)
            {
                OnCatalogOpened(_dbManager.Catalog);
            }
        }

        public event Action AllNodesInitialized
        {
            add
            {
                bool isInitialized;
                lock (_sync)
                {
                    _allNodesInitialized += value;
                    // The flag is read under the same lock that OnCatalogOpened uses to set it and
                    // take its snapshot of handlers. A handler added before that gets the
                    // snapshot's call; one added after is called here. None gets both.
                    isInitialized = _isInitialized;
                }

                if (isInitialized)
                {
                    // Called outside the lock, so a handler that calls back into this manager does
                    // not run while the lock is held.
                    value?.Invoke();
                }
            }
            remove
            {
                lock (_sync)
                {
                    _allNodesInitialized -= value;
                }
            }
        }

        public event Action ImagesRemoved;

        /// <summary>
        /// Raised when the open catalog's root nodes are made, with all the others.
        /// </summary>
        public event Action RootNodesInitialized
        {
            // Forwards to AllNodesInitialized, so late handlers are called at once here too.
            add => AllNodesInitialized += value;
            remove => AllNodesInitialized -= value;
        }

        public CatalogNodeModel CurrentNode { get; private set; }

        public NodeNavigator NodeNavigator { get; } = new();

        /// <summary>
        /// The shortcuts' root, above every other node.
        /// </summary>
        public SmartFilterNodeModel RootNode { get; private set; }

        /// <summary>
        /// The root of the catalog's folders: its children are the folders added to the catalog.
        /// </summary>
        public FolderNodeModel RootFolder { get; private set; }

        public SmartFilterNodeModel GetSmartFilter(DefaultSmartFiltersEnum smartFilterType)
        {
            lock (_sync)
            {
                // Returns null while no catalog is open, since closing clears the map.
                return _smartFilters.TryGetValue(smartFilterType, out SmartFilterNodeModel node) ? node : null;
            }
        }

        /// <summary>
        /// Marks the node as the selected one, tells its views, and shows its images.
        /// </summary>
        public void SelectNode(CatalogNodeModel node)
        {
            if (node == null)
            {
                // A null node changes nothing, not even the current selection.
                return;
            }

            // Covers both trees, the shortcuts and the folders, so exactly one node ends up marked
            // selected.
            foreach (CatalogNodeModel other in GetAllNodes())
            {
                other.IsSelected = other == node;
            }

            // The node's event is raised even when it is current already; SetCurrentNode then
            // returns early and nothing is republished.
            node.RaiseNodeSelected();
            SetCurrentNode(node);
        }

        public void UpdateSorting(SortTypeEnum sortType)
        {
            CatalogNodeModel node = CurrentNode;
            // The images are republished only when the current node's own sort settings use this
            // sort type; for any other type the call does nothing.
            if (node != null && node.ImagesFilter.GetSortSettings().SortType == sortType)
            {
                PublishCurrentImages();
            }
        }

        /// <summary>
        /// Stops making the nodes of a catalog that is being opened.
        /// </summary>
        public void StopLoadFolders()
        {
            // OnCatalogOpened checks this only after the tree is built and refreshed, so a cancel
            // skips the initial node, the initialized flag and the first image list.
            _loadCancellation.Cancel();
        }

        public void ImagesRemovedFromCatalog()
        {
            ImagesRemoved?.Invoke();
        }

        public bool IsAnyNonSampleImages()
        {
            // Counts images whose TutorialId is 0; false when no catalog is open.
            return _catalog?.Images.Any(image => image.TutorialId == 0) ?? false;
        }

        /// <summary>
        /// Puts the images into the trash.
        /// </summary>
        public void MoveToTrash(IEnumerable<DAMImageModel> images)
        {
            // The sequence is copied before any flag changes, so a lazy query over image lists is
            // evaluated once, against the state before trashing.
            foreach (DAMImageModel image in images.ToList())
            {
                image.SetIsInTrash(true);
            }
        }

        /// <summary>
        /// Takes the trashed images out of the catalog.
        /// </summary>
        public void EmptyTrash()
        {
            // Does nothing while no catalog is open.
            _catalog?.RemoveImages(_catalog.Images.Where(image => image.IsInTrash));
        }

        /// <summary>
        /// Takes the edited images whose files are gone out of the catalog.
        /// </summary>
        public void EmptyLostEdits()
        {
            SmartFilterNodeModel lostEdits = GetSmartFilter(DefaultSmartFiltersEnum.LostEdits);
            if (lostEdits != null)
            {
                // Uses the Lost Edits node's images as of the last Refresh.
                _catalog?.RemoveImages(lostEdits.Images.OfType<DAMImageModel>());
            }
        }

        internal void SelectAllPhotos()
        {
            SelectNode(GetSmartFilter(DefaultSmartFiltersEnum.AllPhotos));
        }

        internal void PublishImagesRemoved(IReadOnlyCollection<IDAMImageModel> images)
        {
            _eventAggregator.GetEvent<GalleryImagesRemoved>().Publish(images);
        }

        internal void OnNodeFilterChanged(CatalogNodeModel node)
        {
            // A filter change on a node that is not shown republishes nothing; its images are
            // published when it becomes current.
            if (node == CurrentNode)
            {
                PublishCurrentImages();
            }
        }

        internal void OnNodeVisibilityChanged(CatalogNodeModel node)
        {
            if (node is SmartFilterNodeModel smartFilter)
            {
                // Hidden shortcuts are stored in the catalog by the filter's alias, so BuildTree
                // hides them again on the next open; other node kinds store nothing.
                _catalog?.SetShortcutHidden(smartFilter.GetFavoriteAlias(), !node.IsVisible);
            }
        }

        /// <summary>
        /// Pins the node among the shortcuts, right after the shortcut with the alias or, with
        /// none, after the last one; a node pinned already moves there.
        /// </summary>
        internal void AddShortcut(CatalogNodeModel node, string afterAlias)
        {
            DAMCatalog catalog = _catalog;
            // The root and shortcut nodes cannot be pinned, so a shortcut never points to a
            // shortcut.
            if (catalog == null || node == null || node == RootNode || node is UserShortcutNodeModel)
            {
                return;
            }

            List<CatalogShortcutData> shortcuts = catalog.Shortcuts.ToList();
            CatalogShortcutData existing = shortcuts.FirstOrDefault(x => x.NodeId == node.Id);
            // A node pinned already stays where it is unless a place is named.
            if (existing != null && afterAlias == null)
            {
                return;
            }

            List<CatalogNodeModel> rootChildren = RootNode.Children.GetSafeCopy();
            CatalogNodeModel after = rootChildren.OfType<SmartFilterNodeModel>().FirstOrDefault(x => x.GetFavoriteAlias() == afterAlias);
            // After a shortcut with Order 3 the new one gets 3.5, which falls between it and one
            // with Order 4. With no match it goes after the highest order: 12 gives 13, and no
            // children give 1.
            float order = after != null
                ? after.Order + 0.5f
                : rootChildren.Select(x => x.Order).DefaultIfEmpty(0).Max() + 1;

            // The old tree node and stored entry go first, so pinning a pinned node moves it and
            // never leaves two.
            RemoveShortcutNode(node);
            shortcuts.RemoveAll(x => x.NodeId == node.Id);
            shortcuts.Add(new CatalogShortcutData { NodeId = node.Id, Order = order });
            catalog.SetShortcuts(shortcuts);
            // The tree node is added at once, the same way SyncUserShortcuts would build it on the
            // next Refresh.
            var shortcut = new UserShortcutNodeModel(UserShortcutIdBase + node.Id, node) { Order = order, Owner = this };
            shortcut.ApplyRule(null);
            RootNode.AddChildren(new[] { shortcut });
        }

        internal void RemoveShortcut(CatalogNodeModel node)
        {
            DAMCatalog catalog = _catalog;
            if (catalog == null || node == null)
            {
                return;
            }

            // The stored list loses the node's entry even when no shortcut node is in the tree.
            catalog.SetShortcuts(catalog.Shortcuts.Where(x => x.NodeId != node.Id));
            RemoveShortcutNode(node);
        }

        private void RemoveShortcutNode(CatalogNodeModel node)
        {
            // Matched by the node it points to, not by id.
            UserShortcutNodeModel shortcut = RootNode.Children.GetSafeCopy().OfType<UserShortcutNodeModel>().FirstOrDefault(x => x.OriginalModel == node);
            if (shortcut != null)
            {
                RootNode.RemoveChild(shortcut, true);
            }
        }

        private void OnCatalogOpened(DAMCatalog catalog)
        {
            // Each open gets its own source, so a cancel left over from an earlier open does not
            // stop this one.
            _loadCancellation = new CancellationTokenSource();
            CancellationToken token = _loadCancellation.Token;
            lock (_sync)
            {
                _catalog = catalog;
                // Built under _sync, so readers of the filter map and roots see either no tree or
                // the whole new one.
                BuildTree(catalog);
            }

            // Subscribed before the first Refresh, so changes made while it runs bring another
            // Refresh once it is done.
            catalog.ImagesAdded += OnImagesAdded;
            catalog.ImagesRemoved += OnImagesRemoved;
            catalog.ImageChanged += OnImageChanged;
            lock (_refreshSync)
            {
                Refresh();
            }

            if (token.IsCancellationRequested)
            {
                return;
            }

            // Only marks the node; it is made current after the handlers run, so the gallery,
            // which subscribes through ReadyForImagesLoading, is ready before the first image list
            // is published.
            CatalogNodeModel initialNode = SelectInitialNode();
            Action handlers;
            lock (_sync)
            {
                _isInitialized = true;
                handlers = _allNodesInitialized;
            }

            handlers?.Invoke();
            SetCurrentNode(initialNode);
        }

        private void OnCatalogClosed(DAMCatalog catalog)
        {
            // Unsubscribed first, so no late change of the closed catalog refreshes a tree that is
            // being torn down.
            catalog.ImagesAdded -= OnImagesAdded;
            catalog.ImagesRemoved -= OnImagesRemoved;
            catalog.ImageChanged -= OnImageChanged;
            lock (_sync)
            {
                _catalog = null;
                _isInitialized = false;
                _smartFilters.Clear();
                RootNode = null;
                RootFolder = null;
            }

            CurrentNode = null;
            // Cleared, so the next catalog's first diff does not use the closed catalog's images.
            _shownImages = new List<IDAMImageModel>();
        }

        private void OnImagesAdded(IReadOnlyCollection<DAMImageModel> images)
        {
            lock (_refreshSync)
            {
                Refresh();
                // Added images always bring a full, re-sorted list for the current node, not a
                // diff.
                PublishCurrentImages();
            }
        }

        private void OnImagesRemoved(IReadOnlyCollection<DAMImageModel> images)
        {
            // A removal is handled as a change, so the gallery gets only the images that left.
            OnImageChanged(null);
        }

        /// <summary>
        /// The catalog's changes may come from several threads at once (the user, the metadata
        /// reader), so the tree is brought in step with one change at a time.
        /// </summary>
        private void OnImageChanged(DAMImageModel image)
        {
            lock (_refreshSync)
            {
                Refresh();
                UpdateShownImages();
            }
        }

        private void BuildTree(DAMCatalog catalog)
        {
            _smartFilters.Clear();
            RootFolder = new FolderNodeModel(FolderIdBase, "Folders", null) { Owner = this };
            DateTime now = DateTime.Now;
            // These times are fixed when the tree is built, so Recent Edits and On This Day use
            // the opening time until the catalog is opened again.
            long recentSince = DateTimeOffset.Now.Add(-RecentPeriod).ToUnixTimeSeconds();
            // Favorites is the root; the filters listed below become its children.
            RootNode = AddSmartFilter(new SmartFilterNodeModel(Id(DefaultSmartFiltersEnum.Favorites), DefaultSmartFiltersEnum.Favorites));
            var shortcuts = new List<CatalogNodeModel>
            {
                AddSmartFilter(new SmartFilterNodeModel(Id(DefaultSmartFiltersEnum.AllPhotos), DefaultSmartFiltersEnum.AllPhotos, rule: image => !IsInTrash(image))),
                AddSmartFilter(new SmartFilterNodeModel(Id(DefaultSmartFiltersEnum.OpenedFiles), DefaultSmartFiltersEnum.OpenedFiles, rule: image => !IsInTrash(image) && (image as DAMImageModel)?.IsOpened == true)),
                AddSmartFilter(new SmartFilterNodeModel(Id(DefaultSmartFiltersEnum.RecentEdits), DefaultSmartFiltersEnum.RecentEdits, rule: image => !IsInTrash(image) && image.LastEditTimestamp > recentSince)),
                AddSmartFilter(new SmartFilterNodeModel(Id(DefaultSmartFiltersEnum.RecentAdded), DefaultSmartFiltersEnum.RecentAdded)),
                AddSmartFilter(new SmartFilterNodeModel(Id(DefaultSmartFiltersEnum.OnThisDay), DefaultSmartFiltersEnum.OnThisDay, rule: image => !IsInTrash(image) && IsOnThisDay(image.CaptureTime, now))),
                AddSmartFilter(new SmartFilterNodeModel(Id(DefaultSmartFiltersEnum.Picked), DefaultSmartFiltersEnum.Picked, rule: image => !IsInTrash(image) && image.ImageFlag == ImageFlagType.Flagged)),
                AddSmartFilter(new SmartFilterNodeModel(Id(DefaultSmartFiltersEnum.Rated), DefaultSmartFiltersEnum.Rated, rule: image => !IsInTrash(image) && image.Rating > 0)),
                AddSmartFilter(new SmartFilterNodeModel(Id(DefaultSmartFiltersEnum.Unflagged), DefaultSmartFiltersEnum.Unflagged, rule: image => !IsInTrash(image) && image.ImageFlag == ImageFlagType.Unmarked)),
                AddSmartFilter(new TutorialNodeModel(Id(DefaultSmartFiltersEnum.Tutorial))),
                AddSmartFilter(new LostEditsNodeModel(Id(DefaultSmartFiltersEnum.LostEdits))),
                AddSmartFilter(new SmartFilterNodeModel(Id(DefaultSmartFiltersEnum.Trash), DefaultSmartFiltersEnum.Trash, rule: IsInTrash)),
                AddSmartFilter(new SmartFilterNodeModel(Id(DefaultSmartFiltersEnum.Search), DefaultSmartFiltersEnum.Search)),
            };
            // Trash shows the latest deletions first.
            GetSmartFilter(DefaultSmartFiltersEnum.Trash).SetSortSettings(new SortSettingsDataModel(SortTypeEnum.DeletionDate, ListSortDirection.Descending));
            RootNode.AddChildren(shortcuts);

            string[] periods = { RecentEditsTodayIdentifier, RecentEditsYesterdayIdentifier, RecentEditsWeekIdentifier, RecentEditsMonthIdentifier };
            string[] periodNames = { "Today", "Yesterday", "This Week", "This Month" };
            // The period children get ids -100 to -103 and orders 0 to 3; they are not stored in
            // the filter map, whose entry for RecentEdits stays the parent.
            GetSmartFilter(DefaultSmartFiltersEnum.RecentEdits).AddChildren(periods
                .Select((identifier, i) => (CatalogNodeModel)new SmartFilterNodeModel(RecentEditsIdBase - i, DefaultSmartFiltersEnum.RecentEdits, identifier, periodNames[i]) { Order = i, Owner = this })
                .ToList());

            foreach (SmartFilterNodeModel smartFilter in shortcuts.OfType<SmartFilterNodeModel>())
            {
                // Visibility comes from the catalog's hidden list; the root is not in the list and
                // stays visible.
                smartFilter.SetVisibility(!catalog.IsShortcutHidden(smartFilter.GetFavoriteAlias()));
            }
        }

        private SmartFilterNodeModel AddSmartFilter(SmartFilterNodeModel node)
        {
            node.Owner = this;
            // The map is keyed by filter type, so a later node of the same type would replace the
            // earlier one.
            _smartFilters[node.SmartFilterType] = node;
            return node;
        }

        /// <summary>
        /// Brings every node's images, and the nodes made from the catalog (calendar periods,
        /// recent imports, the user's shortcuts), in step with the catalog.
        /// </summary>
        private void Refresh()
        {
            DAMCatalog catalog;
            SmartFilterNodeModel root;
            List<SmartFilterNodeModel> smartFilters;
            // A snapshot is taken under _sync and the work done outside it, so a concurrent close
            // leaves this run on the old tree instead of null fields.
            lock (_sync)
            {
                catalog = _catalog;
                root = RootNode;
                smartFilters = _smartFilters.Values.ToList();
            }

            if (catalog == null || root == null)
            {
                // Nothing to do while no catalog is open.
                return;
            }

            // Every rule gets the full list, trashed images included; each rule that hides trash
            // checks it itself.
            List<IDAMImageModel> images = catalog.Images.Cast<IDAMImageModel>().ToList();
            foreach (SmartFilterNodeModel smartFilter in smartFilters)
            {
                smartFilter.ApplyRule(images);
            }

            SmartFilterNodeModel allPhotos = GetSmartFilter(DefaultSmartFiltersEnum.AllPhotos);
            // The calendar is built from All Photos' images, so trashed images get no day node.
            SyncChildren(allPhotos, GetCalendarYears(allPhotos.Images));
            SmartFilterNodeModel onThisDay = GetSmartFilter(DefaultSmartFiltersEnum.OnThisDay);
            SyncChildren(onThisDay, onThisDay.Images
                .GroupBy(image => image.CaptureTime.Year)
                .Select(year => new NodeSpec(OnThisDayIdBase + year.Key, year.Key.ToString(CultureInfo.CurrentCulture), null, year.ToList(), null))
                .ToList());
            SyncRecentImports(catalog, images);
            SyncChildren(RootFolder, GetFolders(catalog, images), spec => new FolderNodeModel(spec.Id, spec.Name, spec.Title) { Owner = this });
            RootFolder.SetImages(images.Where(image => !IsInTrash(image)));
            // Shortcuts come last: they find their nodes by id across the tree, and the calendar
            // and folder nodes must be in place first.
            SyncUserShortcuts(catalog);
        }

        /// <summary>
        /// The catalog's folders, each with the subfolders that hold its images; a folder's images
        /// are those in it and below it. A folder's title is its path.
        /// </summary>
        private static List<NodeSpec> GetFolders(DAMCatalog catalog, List<IDAMImageModel> images)
        {
            // Trashed images are left out of every folder node.
            var liveImages = images.Where(image => !IsInTrash(image)).ToList();
            return catalog.Folders.Select(folder => GetFolder(folder.Path, liveImages)).ToList();
        }

        private static NodeSpec GetFolder(string path, List<IDAMImageModel> images)
        {
            // The trailing separator keeps images in Photos2 out of Photos.
            string prefix = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            List<IDAMImageModel> inFolder = images.Where(image => image.GetImagePath().StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToList();
            // For folder Pics and image Pics\trip\day1\a.jpg, the relative path trip\day1\a.jpg
            // gives the child trip; the recursion on Pics\trip then gives day1. Images right in
            // the folder make no child.
            List<NodeSpec> subfolders = inFolder
                .Select(image => image.GetImagePath().Substring(prefix.Length))
                .Where(relative => relative.Contains(Path.DirectorySeparatorChar))
                .Select(relative => relative.Substring(0, relative.IndexOf(Path.DirectorySeparatorChar)))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(name => name, StringComparer.CurrentCultureIgnoreCase)
                .Select(name => GetFolder(prefix + name, inFolder))
                .ToList();
            // The id comes from the path's hash, so a folder keeps its id from one refresh or run
            // to the next; the name is the path's last part.
            return new NodeSpec(FolderIdBase + 1 + GetStableHash(path), Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar)), path, inFolder, subfolders);
        }

        /// <summary>
        /// A hash of the path that stays the same from run to run, whatever its letters' case, so
        /// that a folder keeps its node id.
        /// </summary>
        private static long GetStableHash(string path)
        {
            uint hash = 2166136261;
            // Upper-casing first makes Photos and PHOTOS hash alike.
            foreach (char letter in path.ToUpperInvariant())
            {
                // uint arithmetic wraps unless the project compiles it as checked, so the hash
                // always fits in 0 to 4,294,967,295.
                hash = (hash ^ letter) * 16777619;
            }

            return hash;
        }

        private List<NodeSpec> GetCalendarYears(IEnumerable<IDAMImageModel> images)
        {
            DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
            // Year nodes are named by the number, month nodes by the culture's month name and
            // titled "month year", and day nodes titled with the long date, all in the current
            // culture.
            return images
                .GroupBy(image => image.CaptureTime.Year)
                .Select(year => new NodeSpec(CalendarIdBase + year.Key * 10000L, year.Key.ToString(CultureInfo.CurrentCulture), null, year.ToList(), year
                    .GroupBy(image => image.CaptureTime.Month)
                    .Select(month => new NodeSpec(CalendarIdBase + year.Key * 10000L + month.Key * 100L, format.GetMonthName(month.Key), $"{format.GetMonthName(month.Key)} {year.Key}", month.ToList(), month
                        .GroupBy(image => image.CaptureTime.Day)
                        .Select(day => new NodeSpec(CalendarIdBase + year.Key * 10000L + month.Key * 100L + day.Key, day.Key.ToString(CultureInfo.CurrentCulture), new DateTime(year.Key, month.Key, day.Key).ToLongDateString(), day.ToList(), null))
                        .ToList()))
                    .ToList()))
                .ToList();
        }

        /// <summary>
        /// Makes the node's children those of the specs: new ones are added, missing ones
        /// removed, and each keeps its images.
        /// </summary>
        private void SyncChildren(CatalogNodeModel parent, IReadOnlyCollection<NodeSpec> specs, Func<NodeSpec, CatalogNodeModel> create = null)
        {
            List<CatalogNodeModel> children = parent.Children.GetSafeCopy();
            // Children whose id is not among the specs are removed; the copy above is still used
            // to find kept children, and removed ones never match a spec id.
            foreach (CatalogNodeModel child in children.Where(child => specs.All(spec => spec.Id != child.Id)))
            {
                parent.RemoveChild(child, true);
            }

            var added = new List<CatalogNodeModel>();
            foreach (NodeSpec spec in specs)
            {
                CatalogNodeModel child = children.FirstOrDefault(x => x.Id == spec.Id);
                if (child == null)
                {
                    // The factory, or a plain CatalogNodeModel without one, makes missing
                    // children; it is passed down, so folders' subfolders are FolderNodeModel too.
                    child = create?.Invoke(spec) ?? new CatalogNodeModel(spec.Id, spec.Name, spec.Title) { Owner = this };
                    added.Add(child);
                }

                // Kept and new children alike get the spec's images; a spec whose Children is null
                // has all its children removed.
                child.SetImages(spec.Images);
                SyncChildren(child, spec.Children ?? new List<NodeSpec>(), create);
            }

            // New children are added in one call after the loop.
            parent.AddChildren(added);
        }

        private void SyncRecentImports(DAMCatalog catalog, List<IDAMImageModel> images)
        {
            SmartFilterNodeModel recentAdded = GetSmartFilter(DefaultSmartFiltersEnum.RecentAdded);
            long since = DateTimeOffset.Now.Add(-RecentPeriod).ToUnixTimeSeconds();
            List<IDAMImageModel> liveImages = images.Where(image => !IsInTrash(image)).ToList();
            // Imports within thirty days that still have a non-trashed image, newest first, at
            // most ten.
            List<CatalogImportData> imports = catalog.Imports
                .Where(import => import.Time >= since && liveImages.Any(image => GetImportId(image) == import.Id))
                .OrderByDescending(import => import.Time)
                .Take(RecentImportsCount)
                .ToList();
            List<RecentImportNodeModel> children = recentAdded.Children.GetSafeCopy().OfType<RecentImportNodeModel>().ToList();
            foreach (RecentImportNodeModel child in children.Where(child => imports.All(import => import.Id != child.ImportId)))
            {
                child.Remove();
            }

            var added = new List<CatalogNodeModel>();
            foreach (CatalogImportData import in imports.Where(import => children.All(child => child.ImportId != import.Id)))
            {
                long importId = import.Id;
                // The node's name is the import's local time in the culture's short date and time
                // format.
                string name = DateTimeOffset.FromUnixTimeSeconds(import.Time).LocalDateTime.ToString("g", CultureInfo.CurrentCulture);
                added.Add(new RecentImportNodeModel(RecentImportIdBase + importId, importId, name, image => !IsInTrash(image) && GetImportId(image) == importId) { Owner = this });
            }

            recentAdded.AddChildren(added);
            foreach (RecentImportNodeModel child in recentAdded.Children.GetSafeCopy().OfType<RecentImportNodeModel>())
            {
                // Rules are reapplied to every child, old and new, with trashed images already
                // left out.
                child.ApplyRule(liveImages);
            }

            // The parent shows the union of its children's images, each once.
            recentAdded.SetImages(recentAdded.Children.GetSafeCopy().SelectMany(child => child.Images).Distinct());
        }

        private void SyncUserShortcuts(DAMCatalog catalog)
        {
            List<CatalogNodeModel> allNodes = GetAllNodes();
            List<UserShortcutNodeModel> existing = RootNode.Children.GetSafeCopy().OfType<UserShortcutNodeModel>().ToList();
            var added = new List<CatalogNodeModel>();
            foreach (CatalogShortcutData data in catalog.Shortcuts)
            {
                // Shortcut nodes are skipped, so a shortcut never points to another shortcut. An
                // entry whose node no longer exists makes no node but stays in the catalog, so it
                // comes back if the node returns.
                CatalogNodeModel original = allNodes.FirstOrDefault(node => node.Id == data.NodeId && node is not UserShortcutNodeModel);
                if (original != null && existing.All(shortcut => shortcut.OriginalModel != original))
                {
                    added.Add(new UserShortcutNodeModel(UserShortcutIdBase + original.Id, original) { Order = data.Order, Owner = this });
                }
            }

            RootNode.AddChildren(added);
            foreach (UserShortcutNodeModel shortcut in RootNode.Children.GetSafeCopy().OfType<UserShortcutNodeModel>())
            {
                shortcut.ApplyRule(null);
            }
        }

        /// <summary>
        /// Marks the node selected last time, or All Photos, as selected, so that its view selects
        /// it when it is made; returns it.
        /// </summary>
        private CatalogNodeModel SelectInitialNode()
        {
            List<CatalogNodeModel> allNodes = GetAllNodes();
            // The saved node is used only if it exists and is visible; otherwise All Photos is
            // chosen.
            CatalogNodeModel node = allNodes.FirstOrDefault(x => x.Id.ToString(CultureInfo.InvariantCulture) == _settings.SelectedNodeId && x.IsVisible)
                ?? GetSmartFilter(DefaultSmartFiltersEnum.AllPhotos);
            foreach (CatalogNodeModel other in allNodes)
            {
                other.IsSelected = other == node;
            }

            return node;
        }

        private void SetCurrentNode(CatalogNodeModel node)
        {
            // The same node again changes nothing and publishes nothing.
            if (node == null || node == CurrentNode)
            {
                return;
            }

            CurrentNode = node;
            // Saved in the invariant culture, matching SelectInitialNode's comparison on the next
            // open.
            _settings.SelectedNodeId = node.Id.ToString(CultureInfo.InvariantCulture);
            NodeNavigator.Navigate(node);
            PublishCurrentImages();
        }

        /// <summary>
        /// Hands the gallery the current node's images, sorted and filtered, in place of those it
        /// shows.
        /// </summary>
        private void PublishCurrentImages()
        {
            CatalogNodeModel node = CurrentNode;
            if (node == null)
            {
                return;
            }

            // The previous list's token is cancelled before the new one is published.
            _publishCancellation.Cancel();
            _publishCancellation = new CancellationTokenSource();
            List<IDAMImageModel> images = node.ImagesFilter.Apply(node.Images);
            _shownImages = images;
            _eventAggregator.GetEvent<GalleryImagesAdded>().Publish(new ImagesUpdatedArgs(images, ImagesUpdateModeEnum.Replace, _publishCancellation.Token) { CatalogNode = node });
        }

        /// <summary>
        /// After a change of the catalog: images the current node no longer shows leave the
        /// gallery, and new ones bring a new sorted list.
        /// </summary>
        private void UpdateShownImages()
        {
            CatalogNodeModel node = CurrentNode;
            if (node == null)
            {
                return;
            }

            List<IDAMImageModel> images = node.ImagesFilter.Apply(node.Images);
            // With {a, b, c} shown and {a, c} now, b is published as removed. With {a, c, d}, the
            // added d brings a full replacement, which also drops any removed images.
            var removed = _shownImages.Except(images).ToList();
            bool isAnyAdded = images.Except(_shownImages).Any();
            if (isAnyAdded)
            {
                PublishCurrentImages();
                return;
            }

            _shownImages = images;
            if (removed.Count > 0)
            {
                PublishImagesRemoved(removed);
            }
        }

        private List<CatalogNodeModel> GetAllNodes()
        {
            var nodes = new List<CatalogNodeModel>();
            var pending = new Stack<CatalogNodeModel>();
            // Both roots are set together, so with no catalog open the list is empty.
            if (RootNode != null)
            {
                pending.Push(RootNode);
                pending.Push(RootFolder);
            }

            while (pending.Count > 0)
            {
                // Depth-first through both trees, roots included; the order is not the order
                // shown.
                CatalogNodeModel node = pending.Pop();
                nodes.Add(node);
                foreach (CatalogNodeModel child in node.Children.GetSafeCopy())
                {
                    pending.Push(child);
                }
            }

            return nodes;
        }

        /// <summary>
        /// Enum value 0 gives id -1, value 3 gives -4.
        /// </summary>
        private static long Id(DefaultSmartFiltersEnum smartFilterType) => -1 - (long)smartFilterType;

        /// <summary>
        /// An image that is not a DAMImageModel is never in the trash.
        /// </summary>
        private static bool IsInTrash(IDAMImageModel image) => (image as DAMImageModel)?.IsInTrash == true;

        /// <summary>
        /// An image that is not a DAMImageModel has import id 0.
        /// </summary>
        private static long GetImportId(IDAMImageModel image) => (image as DAMImageModel)?.Data.ImportId ?? 0;

        private static bool IsOnThisDay(DateTime captureTime, DateTime today) =>
            captureTime.Month == today.Month && captureTime.Day == today.Day && captureTime.Year < today.Year;

        /// <summary>
        /// A node to be: Children null means it has none.
        /// </summary>
        private sealed record NodeSpec(long Id, string Name, string Title, List<IDAMImageModel> Images, List<NodeSpec> Children);
    }
}
