/*
 * Selectable menu item whose lock icon depends on the licence check. IsShowLock is read from the
 * injected ILicenseChecker on every access and is true when the user has no membership.
 */
using System;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using Unity;
using Common.Web.Licensing;

namespace Common.UI.DataModels
{
    public class MembershipMenuItem : SelectableMenuItem
    {
        /// <summary>
        /// Filled by the BuildUp call in the CommonMenuItem constructor, before the constructor
        /// bodies here run.
        /// </summary>
        [Dependency]
        public ILicenseChecker LicenseChecker { get; set; }

        public override bool IsShowLock => !LicenseChecker.IsMembership;

        public MembershipMenuItem(object itemData, string name, Action<ICommonMenuItem> action, Action<ICommonMenuItem> onMouseEnterAction) :
            base(itemData, name, new DelegateCommand<ICommonMenuItem>(action), new DelegateCommand<ICommonMenuItem>(onMouseEnterAction))
        {
        }

        public MembershipMenuItem(object itemData, string name, Action<ICommonMenuItem> action) :
            base(itemData, name, new DelegateCommand<ICommonMenuItem>(action))
        {
        }
    }
}
