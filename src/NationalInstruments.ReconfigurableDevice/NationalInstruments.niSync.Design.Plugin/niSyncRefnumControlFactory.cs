/*
 * Registers a front-panel control factory for the niSync session refnum, so the panel creates an
 * IO name control for that type. The constructor pairs the namespace and class constants with a
 * create delegate and a configure delegate that sets size and display options.
 */
using System.ComponentModel.Composition;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.DataTypes;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;

namespace NationalInstruments.niSync.Design.Plugin
{
    [ExportControlFactory("Panel", 0.1)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class niSyncRefnumControlFactory : RefnumControlFactory
    {
        public niSyncRefnumControlFactory()
        {
            AddRefnum(niSyncRefnumConstants.Namespace, niSyncRefnumConstants.SessionClassName, niSyncRefnumConstants.SessionClassName,
                         CreateControl, ConfigureControl);
        }

        /// <summary>
        /// Creates a refnum control with class niSync.
        /// </summary>
        private static UIModel CreateControl()
        {
            return IONameControlModel.Create(ElementCreateInfo.ForNew);
        }

        /// <summary>
        /// Configures a refnum control with class niSync.
        /// </summary>
        private void ConfigureControl(ICreateControlContext context, UIModel controlModel)
        {
            // The cast relies on CreateControl having produced an IONameControlModel.
            var model = (IONameControlModel)controlModel;

            // The generic name-control setup runs first, so the niSync settings below are applied
            // last.
            ConfigureGenericNameControl(context, controlModel);
            model.AllowUndefinedValues = true;
            model.ShowUserRefresh = true;
            model.Width = 175;
            model.ShowType = false;
            model.Height = 24;
            model.MinHeight = 24;
        }
    }
}
