/*
 * Turns raw bytes into a marshalled struct of type T. It copies the bytes into unmanaged memory,
 * reads the structure back, and frees that memory in every case.
 */
using System;
using System.Runtime.InteropServices;

namespace ClientPlatform
{
    public static class Utility
    {
        public static T GetObjectFromBytes<T>(byte[] buffer)
        {
            Type tType = typeof(T);
            T retVal = default(T);
            // A null or empty buffer returns default(T) without an error.
            if (buffer != null && buffer.Length > 0)
            {
                IntPtr pointerToBytes = IntPtr.Zero;

                try
                {
                    int objectSize = Marshal.SizeOf(tType);
                    if (objectSize > 0)
                    {
                        // Longer buffers are accepted; only the first objectSize bytes are read.
                        if (buffer.Length < objectSize)
                            throw new Exception(String.Format("Buffer smaller than needed for creation of object of type {0}", tType));
                        pointerToBytes = Marshal.AllocHGlobal(objectSize);
                        if (pointerToBytes != IntPtr.Zero)
                        {
                            Marshal.Copy(buffer, 0, pointerToBytes, objectSize);
                            retVal = (T)Marshal.PtrToStructure(pointerToBytes, tType);
                        }
                        else
                            throw new Exception(String.Format("Couldn't allocate memory to create object of type {0}", tType));
                    }
                }
                finally
                {
                    // Runs even when copying or PtrToStructure throws, so the allocation is always
                    // released.
                    if (pointerToBytes != IntPtr.Zero)
                        Marshal.FreeHGlobal(pointerToBytes);
                }

            }
            return retVal;
        }
    }
}
