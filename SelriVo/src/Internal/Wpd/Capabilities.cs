using PortableDeviceApiLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelriVo.Internal.Wpd
{
    /// <summary>
    /// The commands a device reports, checked against those the file operations send.
    /// </summary>
    internal class Capabilities
    {
        private static readonly Guid ObjectManagementCategory = new Guid("EF1E43DD-A9ED-4341-8BCC-186192AEA089");
        private static readonly Guid ObjectResourcesCategory = new Guid("B3A2B22D-A595-4108-BE0A-FC3C965F3D4A");

        // Create with data (upload), delete, properties set (rename) and resource open (download).
        private static readonly _tagpropertykey[] RequiredCommands =
        {
            new _tagpropertykey { fmtid = ObjectManagementCategory, pid = 3 },
            new _tagpropertykey { fmtid = ObjectManagementCategory, pid = 7 },
            PropertyKeys.WPD_COMMAND_OBJECT_PROPERTIES_SET,
            new _tagpropertykey { fmtid = ObjectResourcesCategory, pid = 4 }
        };

        /// <summary>
        /// Empty until ExtractCommands runs, and Check is then false because RequiredCommands is
        /// not empty.
        /// </summary>
        private readonly List<_tagpropertykey> _commands = new List<_tagpropertykey>();

        public void ExtractCommands(PortableDeviceClass device)
        {
            // Cleared so that reading another device keeps none of the earlier device's commands.
            _commands.Clear();

            IPortableDeviceCapabilities capabilities;
            device.Capabilities(out capabilities);

            IPortableDeviceKeyCollection commands;
            capabilities.GetSupportedCommands(out commands);

            uint count = 0;
            commands.GetCount(ref count);
            for (uint i = 0; i < count; i++)
            {
                var command = new _tagpropertykey();
                commands.GetAt(i, ref command);
                _commands.Add(command);
            }
        }

        public bool Check()
        {
            // True only if every required key is reported, matched on fmtid and pid.
            return RequiredCommands.All(required => _commands.Any(c => c.fmtid == required.fmtid && c.pid == required.pid));
        }
    }
}
