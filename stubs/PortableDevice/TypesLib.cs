// Stand-in for the PortableDeviceTypesLib interop (Windows Portable Devices): the value bag, key collection and
// PROPVARIANT collection that SelriVo/src/Internal/Wpd creates, each implementing the PortableDeviceApiLib
// interface it is cast to. Values keep their type: a typed get on another type or a missing key fails as WPD does.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PortableDeviceApiLib;

namespace PortableDeviceTypesLib
{
    public class PortableDeviceValuesClass : IPortableDeviceValues
    {
        internal const int DISP_E_TYPEMISMATCH = unchecked((int)0x80020005);

        internal readonly Dictionary<_tagpropertykey, object> Values = new Dictionary<_tagpropertykey, object>();

        internal T Get<T>(_tagpropertykey key)
        {
            object value;
            if (!Values.TryGetValue(key, out value))
                throw new COMException("Element not found.", FolderDevice.E_NOT_FOUND);
            if (!(value is T))
                throw new COMException("Type mismatch.", DISP_E_TYPEMISMATCH);
            return (T)value;
        }

        public void GetStringValue(ref _tagpropertykey key, out string pValue)
        {
            pValue = Get<string>(key);
        }

        public void GetGuidValue(ref _tagpropertykey key, out Guid pValue)
        {
            pValue = Get<Guid>(key);
        }

        public void GetUnsignedLargeIntegerValue(ref _tagpropertykey key, out ulong pValue)
        {
            pValue = Get<ulong>(key);
        }

        public void GetValue(ref _tagpropertykey key, out tag_inner_PROPVARIANT pValue)
        {
            pValue = new tag_inner_PROPVARIANT { Value = Get<object>(key) };
        }

        public void SetStringValue(ref _tagpropertykey key, string value)
        {
            Values[key] = value;
        }

        public void SetGuidValue(ref _tagpropertykey key, ref Guid value)
        {
            Values[key] = value;
        }

        public void SetUnsignedIntegerValue(ref _tagpropertykey key, uint value)
        {
            Values[key] = value;
        }

        public void SetUnsignedLargeIntegerValue(ref _tagpropertykey key, ulong value)
        {
            Values[key] = value;
        }

        public void SetIPortableDeviceValuesValue(ref _tagpropertykey key, IPortableDeviceValues value)
        {
            Values[key] = value;
        }
    }

    public class PortableDeviceKeyCollectionClass : IPortableDeviceKeyCollection
    {
        internal readonly List<_tagpropertykey> Keys = new List<_tagpropertykey>();

        public void GetCount(ref uint pcElems)
        {
            pcElems = (uint)Keys.Count;
        }

        public void GetAt(uint dwIndex, ref _tagpropertykey pKey)
        {
            if (dwIndex >= Keys.Count)
                throw new COMException("Invalid index.", unchecked((int)0x80070057));
            pKey = Keys[(int)dwIndex];
        }

        public void Add(ref _tagpropertykey key)
        {
            Keys.Add(key);
        }
    }

    /// <summary>
    /// This stub keeps only Add; the real PROPVARIANT collection also counts, reads, converts and
    /// removes its items.
    /// </summary>
    public class PortableDevicePropVariantCollectionClass : IPortableDevicePropVariantCollection
    {
        internal readonly List<object> Values = new List<object>();

        public void Add(ref tag_inner_PROPVARIANT pValue)
        {
            Values.Add(pValue.Value);
        }
    }
}
