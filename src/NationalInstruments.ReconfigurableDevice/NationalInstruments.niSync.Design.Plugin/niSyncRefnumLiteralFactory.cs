/*
 * Registers a diagram literal factory for the niSync session refnum. It builds an IO name constant
 * with a literal facade, allows undefined values, shows the type and sets a fixed size.
 */
using System;
using System.ComponentModel.Composition;
using NationalInstruments.DataTypes;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.VI.SourceModel;

namespace NationalInstruments.niSync.Design.Plugin
{
    [ExportLiteralFactory(0.1)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class niSyncRefnumLiteralFactory : RefnumLiteralFactory
    {
        public niSyncRefnumLiteralFactory()
        {
            AddRefnum(niSyncRefnumConstants.Namespace, niSyncRefnumConstants.SessionClassName, CreateRefnum);
        }

        /// <summary>
        /// Creates a Refnum with class niSync.
        /// </summary>
        private static Literal CreateRefnum(ICreateLiteralContext context)
        {
            var result = IONameConstant.Create(ElementCreateInfo.ForNew);
            result.AddLiteralFacade(IONameConstantBehavior.Create(ElementCreateInfo.ForNew));
            // Namespace and class are read from the requested type, so the constant matches the
            // refnum type it was created for.
            result.UdrNamespace = context.Type.GetRefnumUdrNamespace();
            result.UdrClass = context.Type.GetRefnumUdrClass();
            result.AllowUndefinedValues = true;
            result.ShowType = true;
            result.Width = 140;
            result.Height = 30;
            return result;
        }
    }
}
