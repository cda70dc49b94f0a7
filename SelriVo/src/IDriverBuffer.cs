/*
 * Extends IBuffer with in-memory item operations on a typed list, plus a lookup that picks a
 * file's newest name on the device.
 */
using SelriVo.Json;
using System.Collections.Generic;

namespace SelriVo
{
    public interface IDriverBuffer<T> : IBuffer
    {
        void Insert(T t);
        List<T> GetContent();
        T GetContentById(string id);
        string GetLastVersionOfFile(string filename);
        void Remove(T t);
        void Replace(T t);
        void RemoveAll();
        bool ItemExists(T t);
    }
}
