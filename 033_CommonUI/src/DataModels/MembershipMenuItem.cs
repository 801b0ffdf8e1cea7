using System;
using Common.Infrastructure.ApplicationEnvironment;
using Common.UI.Interfaces.MenuItems;
using Common.Web.Licensing;
using Unity;

namespace Common.UI.DataModels
{
    /// <summary>
    /// A menu entry for membership content: it shows a lock unless the licence checker knows the
    /// user as a member (with no licence checker, it stays locked).
    /// </summary>
    public class MembershipMenuItem : SelectableMenuItem
    {
        public MembershipMenuItem(object itemData, string name, Action<ICommonMenuItem> command, Action<ICommonMenuItem> mouseEnterCommand)
            : base(itemData, name, command, mouseEnterCommand)
        {
        }

        public override bool IsShowLock => IOContainer.Instance?.IsRegistered<ILicenseChecker>() != true
            || !IOContainer.Instance.Resolve<ILicenseChecker>().IsMembership;
    }
}
