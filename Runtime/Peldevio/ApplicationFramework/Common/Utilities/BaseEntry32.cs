using System;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
  /// <summary>
  /// Class containing logic and helper functions for saving PSS objects
  /// to byte arrays.
  /// </summary>
  public abstract class BaseEntry32
  {
    #region Get Value From Byte Array Methods

    /// <summary>
    /// Get UInt from the byte array.
    /// </summary>
    /// <param name="aData">Input data</param>
    /// <param name="Offset">Offset</param>
    /// <returns>UInt</returns>
    protected uint GetUInt(byte[] aData, int Offset)
    {
      return BitConverter.ToUInt32(aData, Offset);
    }

    /// <summary>
    /// Writes UInt to the byte array.
    /// </summary>
    /// <param name="aData">Output data</param>
    /// <param name="Offset">Offset</param>
    /// <param name="Value">Value</param>
    protected virtual void SetUInt(byte[] aData, int Offset, int Value)
    {
      byte[] b = BitConverter.GetBytes(Value);
      Buffer.BlockCopy(b, 0, aData, Offset, b.Length);
    }

    /// <summary>
    /// Get UShort from the byte array.
    /// </summary>
    /// <param name="aData">Input data</param>
    /// <param name="Offset">Offset</param>
    /// <returns>UShort</returns>
    protected virtual ushort GetUShort(byte[] aData, int Offset)
    {
      return BitConverter.ToUInt16(aData, Offset);
    }

    /// <summary>
    /// Writes UShort to the byte array.
    /// </summary>
    /// <param name="aData">Output data</param>
    /// <param name="Offset">Offset</param>
    /// <param name="Value">Value</param>
    protected virtual void SetUShort(byte[] aData, int Offset, int Value)
    {
      byte[] b = BitConverter.GetBytes((short)Value);
      Buffer.BlockCopy(b, 0, aData, Offset, b.Length);
    }

    /// <summary>
    /// Get string from byte array.
    /// </summary>
    /// <param name="aData">Input data</param>
    /// <param name="Offset">Offset</param>
    /// <param name="Length">Length</param>
    /// <returns>String</returns>
    protected virtual string GetString(byte[] aData, int Offset, int Length)
    {
      return System.Text.Encoding.Unicode.GetString(aData, Offset, Length);
    }

    /// <summary>
    /// Writes string to the byte array.
    /// </summary>
    /// <param name="aData">Output data</param>
    /// <param name="Offset">Offset</param>
    /// <param name="Value">Value</param>
    protected virtual void SetString(byte[] aData, int Offset, string Value)
    {
      byte[] b = System.Text.Encoding.ASCII.GetBytes(Value);
      Buffer.BlockCopy(b, 0, aData, Offset, b.Length);
    }

    /// <summary>
    /// Gets an int from a byte array and moves the index ahead by the size of an int.
    /// </summary>
    protected virtual int GetInt32FromByteArray(byte[] buff, ref int index)
    {
      int iRetVal = BitConverter.ToInt32(buff, index);
      index += System.Runtime.InteropServices.Marshal.SizeOf(typeof(int));
      return iRetVal;
        }

        /// <summary>
        /// Gets IntPtr from a byte array and moves the index ahead by the size of an IntPtr.
        /// </summary>
        protected virtual IntPtr GetIntPtrFromByteArray(byte[] buff, ref int index)
        {
            IntPtr ip = IntPtr.Zero;
            int i = IntPtr.Size;
            if (i == 4)
            {
                ip = (IntPtr)BitConverter.ToInt32(buff, index);
            }
            else if (i == 8)
            {
                ip = (IntPtr)BitConverter.ToInt64(buff, index);
            }
            else
            {
                throw new NotSupportedException(string.Format("Unable to identify supported pointer type, a pointer is {0} bytes", IntPtr.Size));
            }
            index += IntPtr.Size;
            return ip;
        }

    /// <summary>
    /// Gets an ANSI string from a byte array and moves the index ahead by the size of the string.
    /// </summary>
    protected virtual string GetStringAnsiFromByteArray(byte[] buff, ref int index, int MaxStrLength)
    {
      string Response = System.Text.Encoding.ASCII.GetString(buff, index, MaxStrLength).Trim('\0');
      index += MaxStrLength;
      return Response;
    }

    /// <summary>
    /// Gets a Unicode string from a byte array and moves the index ahead by the size of the string.
    /// </summary>
    protected virtual string GetStringUnicodeFromByteArray(byte[] buff, ref int index, int MaxStrLength)
    {
      string Response = System.Text.Encoding.Unicode.GetString(buff, index, MaxStrLength * 2).Trim('\0');
      index += (MaxStrLength * 2);
      return Response;
    }

    #endregion

    #region Set Value To Byte Array Methods

    /// <summary>
    /// Sets an Int to a Byte Array at the point marked by index, which is then incremented.
    /// </summary>
    protected virtual void SetValueToByteArray(byte[] buff, ref int index, int val)
    {
      byte[] val_ar = BitConverter.GetBytes(val);
      val_ar.CopyTo(buff, index);
      index += val_ar.Length;
    }

        /// <summary>
        /// Sets an IntPtr to a Byte Array at the point marked by index, which is then incremented.
        /// </summary>
        protected virtual void SetValueToByteArray(byte[] buff, ref int index, IntPtr val)
        {
            byte[] val_ar = null;
            int i = IntPtr.Size;
            if (i == 4)
            {
                val_ar = BitConverter.GetBytes(val.ToInt32());
            }
            else if (i == 8)
            {
                val_ar = BitConverter.GetBytes(val.ToInt64());
            }
            else
            {
                throw new NotSupportedException(string.Format("Unable to identify supported pointer type, a pointer is {0} bytes", IntPtr.Size));
            }
            val_ar.CopyTo(buff, index);
            index += val_ar.Length;
        }

    /// <summary>
    /// Sets an ANSI string to a byte array in the point marked by index. The size of the given string
    /// size is then added to index.
    /// </summary>
    protected virtual void SetStringAnsiToByteArray(byte[] buff, ref int index, string val, int MaxStrLength)
    {
      System.Text.Encoding.ASCII.GetBytes(val).CopyTo(buff, index);
      index += MaxStrLength;
    }

    /// <summary>
    /// Sets a Unicode string to a byte array in the point marked by index. The size of the given string
    /// size is then added to index.
    /// </summary>
    protected virtual void SetStringUnicodeToByteArray(byte[] buff, ref int index, string val, int MaxStrLength)
    {
      System.Text.Encoding.Unicode.GetBytes(val).CopyTo(buff, index);
      index += (MaxStrLength * 2);
    }

    #endregion

    #region Virtual Methods

    /// <summary>
    /// Marshal the struct entry to a byte array for PInvoke usage.
    /// </summary>
    public virtual byte[] ToByteArray()
    {
      return null;
    }

    #endregion
  }
}
