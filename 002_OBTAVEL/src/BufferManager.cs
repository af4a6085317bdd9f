/*
 * Holds a process-wide key-value store in one static Hashtable, read back with a typed default.
 * The table is set to null when its last key is removed and created again on the next SetVar,
 * which is why each method checks for null.
 */
using System.Collections;

namespace OBTAVEL
{
    public static class BufferManager
    {
        static Hashtable buffer = new Hashtable();

        public static T GetVar<T>(object key)
        {
            return GetVar(key, default(T));
        }

        public static T GetVar<T>(object key, T defVar)
        {
            if(buffer != null)
            {
                object res = buffer[key];
                // A stored null or a value of another type returns the default instead of
                // throwing.
                if (res != null && res is T)
                {
                    return (T)res;
                }
            }
            return defVar;
        }

        public static void SetVar(object key, object value)
        {
            if (buffer == null)
            {
                buffer = new Hashtable();
            }
            buffer[key] = value;
        }

        public static void RemoveVar(object key)
        {
            if (buffer != null)
            {
                buffer.Remove(key);
                if (buffer.Count == 0)
                {
                    buffer = null;
                }
            }
        }
    }
}
