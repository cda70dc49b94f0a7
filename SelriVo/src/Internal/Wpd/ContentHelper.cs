/*
 * Builds an in-memory tree of a portable device's objects and prepares the property set needed to
 * create a new object on the device. GetContents lists the children of the "DEVICE" root, then
 * drills into the object with id s10001 and its child named bmobile. Only the bmobile subtree is
 * enumerated recursively. Each object id goes through WrapObject, which reads the object's
 * properties and returns either a PortableDeviceFolder or a PortableDeviceFile. Every property key
 * here shares one fmtid and differs only by pid.
 */
using BxCommonInterface;
using static SelriVo.Internal.Helpers;
using PortableDeviceApiLib;
using System;
using System.IO;

namespace SelriVo.Internal.Wpd
{
    internal static class ContentHelper
    {
        private static readonly Guid ObjectPropertiesCategory =
            new Guid(0xEF6B490D, 0x5CD8, 0x437A, 0xAF, 0xFC, 0xDA, 0x8B, 0x60, 0xEE, 0x4A, 0x3C);

        /// <summary>
        /// Pairs the shared fmtid with a pid, so each call site picks a property by pid alone (3
        /// for the parent id, 12 for the original file name, 7 for the content type, 11 for the
        /// size, 4 for the name).
        /// </summary>
        private static _tagpropertykey ObjectPropertyKey(uint pid)
        {
            return new _tagpropertykey { fmtid = ObjectPropertiesCategory, pid = pid };
        }

        /// <summary>
        /// Returns a root folder with id and name "DEVICE". Its s10001 child is replaced by a
        /// folder filled one level deep, and inside that the bmobile child is replaced by a fully
        /// recursive copy. Every other branch is left with whatever a single non-recursive listing
        /// gave it. Each call queries the device again; nothing is cached between calls.
        /// </summary>
        public static PortableDeviceFolder GetContents(PortableDeviceClass device)
        {
            var contents = new PortableDeviceFolder("DEVICE", "DEVICE");

            IPortableDeviceContent content;
            device.Content(out content);

            if (content != null)
            {

                IPortableDeviceProperties properties;
                content.Properties(out properties);

                IEnumPortableDeviceObjectIDs objectIds;
                content.EnumObjects(0, "DEVICE", null, out objectIds);
                // The root is listed without recursion, so every folder found here, s10001
                // included, still has an empty Files list until it is rebuilt below.
                EnumerateContents(ref content, contents, false);

                //We have to find the actual bmobile directory
                PortableDeviceFolder storageFolder = null, bmobileFolder = null;
                PortableDeviceObject storageFolderObject = null, bmobileFolderObject = null;
                foreach (PortableDeviceObject storage in contents.Files)
                {
                    // The match is by id; WrapObject also names this object "s10001", which is why
                    // path lookups in FileHandler can use "s10001" as their first segment.
                    if (storage.Id.Equals("s10001"))
                    {
                        storageFolderObject = storage;
                        storageFolder = new PortableDeviceFolder(storage.Id, storage.Name);
                        EnumerateContents(ref content, storageFolder, false);
                        foreach (PortableDeviceObject bmobile in storageFolder.Files)
                        {
                            // The name match is case-sensitive. If several children are named
                            // bmobile, each is enumerated, but only the last one stays in the
                            // variables used for the swap below.
                            if (bmobile.Name.Equals("bmobile"))
                            {
                                bmobileFolderObject = bmobile;
                                bmobileFolder = new PortableDeviceFolder(bmobile.Id, bmobile.Name);
                                EnumerateContents(ref content, bmobileFolder, true);
                            }
                        }
                    }
                }

                //Replace items in tree
                if (storageFolder != null && bmobileFolder != null)
                {
                    // The swap happens after the loops because changing Files while foreach walks
                    // it would throw. Adding before removing keeps the populated folder at the end
                    // of the list.
                    storageFolder.Files.Add(bmobileFolder);
                    storageFolder.Files.Remove(bmobileFolderObject);
                }
                // This runs even when no bmobile child was found; then s10001 is still swapped for
                // its one-level listing.
                if (storageFolderObject != null)
                {
                    contents.Files.Add(storageFolder);
                    contents.Files.Remove(storageFolderObject);
                }
            }
            else
            {
                // Only a null content interface reaches here; COM failures from the calls above
                // propagate as thrown exceptions instead.
                throw new CommunicationException("Unable to read contents of mobile device.", ComStatus.READ_ERROR);
            }


            return contents;
        }

        /// <summary>
        /// Appends every child of parent.Id to parent.Files without clearing the list first.
        /// Calling it twice on one folder therefore duplicates entries. With recursive set, each
        /// child folder is filled depth-first through the same content interface.
        /// </summary>
        public static void EnumerateContents(ref IPortableDeviceContent content, PortableDeviceFolder parent, bool recursive)
        {
            IPortableDeviceProperties properties;
            content.Properties(out properties);

            IEnumPortableDeviceObjectIDs objectIds;
            content.EnumObjects(0, parent.Id, null, out objectIds);

            uint fetched = 0;
            do
            {
                string objectId;
                // Requests one id per call; a fetched count of 0 means the enumeration is
                // exhausted and also ends the do-while.
                objectIds.Next(1, out objectId, ref fetched);
                if (fetched > 0)
                {
                    var wpdObject = WrapObject(properties, objectId);
                    parent.Files.Add(wpdObject);
                    var container = wpdObject as PortableDeviceFolder;
                    if (container != null && recursive)
                    {
                        EnumerateContents(ref content, container, true);
                    }
                }
            } while (fetched > 0);
        }
                     
        /// <summary>
        /// Check.NotEmpty rejects an empty id before the device is queried.
        /// </summary>
        public static PortableDeviceObject WrapObject(IPortableDeviceProperties properties, string objectId)
        {
            Check.NotEmpty(objectId, "objectId");
            IPortableDeviceKeyCollection keys;
            properties.GetSupportedProperties(objectId, out keys);
            // The object id key is appended to the supported keys so GetValues returns it
            // alongside them.
            keys.Add(ref PropertyKeys.WPD_OBJECT_ID);

            IPortableDeviceValues values;
            properties.GetValues(objectId, keys, out values);

            string name;
            string parentId;
            var parentIdKey = ObjectPropertyKey(3);
            values.GetStringValue(ref parentIdKey, out parentId);
            // Naming rule: s10001 is always named by its id. Any other object whose parent is
            // DEVICE gets a fixed placeholder name, so path lookups never match it. Only deeper
            // objects use their original file name.
            if (objectId.Equals("s10001"))
                name = "s10001"; //Different physical devices can return different values for this
            else if (!objectId.Equals("s10001") && parentId.Equals("DEVICE"))
                name = "ignore_this_non_filesystem_object";
            else
            {
                var originalFileNameKey = ObjectPropertyKey(12);
                values.GetStringValue(ref originalFileNameKey, out name);
            }

            Guid contentType;
            var contentTypeKey = ObjectPropertyKey(7);
            values.GetGuidValue(ref contentTypeKey, out contentType);

            //if folder
            var guidFolder = new Guid("27E2E392-A111-48E0-AB0C-E17705A05F85");
            //if functional object
            var guidFunctionalObject = new Guid("99ED0160-17FF-4C44-9D98-1D7A6F941921");

            // Both the folder type and the functional-object type become PortableDeviceFolder, so
            // they can hold children during enumeration; any other content type becomes a file.
            if (contentType == guidFolder || contentType == guidFunctionalObject)
            {
                return new PortableDeviceFolder(objectId, name);
            }

            return new PortableDeviceFile(objectId, name);
        }

        /// <summary>
        /// Builds the property set CreateObjectWithPropertiesAndData needs for an upload: the
        /// parent id, the size of the local file, and the bare file name. For example,
        /// C:\\data\\a.txt yields a.txt under both name keys.
        /// </summary>
        public static IPortableDeviceValues GetRequiredPropertiesForContentType(string fileName, string parentObjectId)
        {
            Check.NotEmpty(fileName, "fileName");
            Check.NotEmpty(parentObjectId, "parentObjectId");

            IPortableDeviceValues values = new PortableDeviceTypesLib.PortableDeviceValuesClass() as IPortableDeviceValues;
            if (values != null)
            {
                var parentIdKey = ObjectPropertyKey(3);
                values.SetStringValue(ref parentIdKey, parentObjectId);

                // FileInfo.Length reads the local file, so a missing file throws
                // FileNotFoundException here before anything is sent to the device.
                var file = new FileInfo(fileName);
                var sizeKey = ObjectPropertyKey(11);
                values.SetUnsignedLargeIntegerValue(ref sizeKey, (ulong) file.Length);
                var originalFileNameKey = ObjectPropertyKey(12);
                values.SetStringValue(ref originalFileNameKey, Path.GetFileName(fileName));
                var nameKey = ObjectPropertyKey(4);
                values.SetStringValue(ref nameKey, Path.GetFileName(fileName));

                return values;
            }

            // Reached only when the COM values object could not be cast to IPortableDeviceValues.
            throw new CommunicationException("Unable to read content properties from mobile device",
                ComStatus.READ_ERROR);
        }
    }
}
