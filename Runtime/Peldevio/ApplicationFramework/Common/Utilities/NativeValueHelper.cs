using System;
using System.Runtime.InteropServices;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
  	public class NativeValueHelper
	{
		// Logger
		private static readonly ILog log = LogManager.GetLogger(typeof( NativeValueHelper ));

        public object ConvertToObject(NativeVariant nativeVariant)
        {
            switch ((VarEnum)nativeVariant.variant_part.vt)
            {
                case VarEnum.VT_BOOL:
                    return (short)(nativeVariant.variant_part.variant_union.int16_data);
                case VarEnum.VT_BSTR:
                    return Marshal.PtrToStringBSTR(nativeVariant.variant_part.variant_union.pointer_data);
                case VarEnum.VT_DATE:
                    return DateTime.FromOADate(nativeVariant.variant_part.variant_union.double_data);
                case VarEnum.VT_I1:
                    return (char)(nativeVariant.variant_part.variant_union.sbyte_data);
                case VarEnum.VT_I2:
                    return (short)(nativeVariant.variant_part.variant_union.int16_data);
                case VarEnum.VT_I4:
                case VarEnum.VT_INT:
                    return (int)(nativeVariant.variant_part.variant_union.int32_data);
                case VarEnum.VT_I8:
                    return (long)(nativeVariant.variant_part.variant_union.long_data);
				case VarEnum.VT_NULL:
					return null;
				case VarEnum.VT_PTR:
					return Marshal.PtrToStringUni(nativeVariant.variant_part.variant_union.pointer_data);
				case VarEnum.VT_R4:
                    return (float)(nativeVariant.variant_part.variant_union.float_data);
                case VarEnum.VT_R8:
                    return (double)(nativeVariant.variant_part.variant_union.double_data);
                case VarEnum.VT_UI1:
                    return (byte)(nativeVariant.variant_part.variant_union.ubyte_data);
                case VarEnum.VT_UI2:
                    return (ushort)(nativeVariant.variant_part.variant_union.uint16_data);
                case VarEnum.VT_UI4:
                case VarEnum.VT_UINT:
                    return (uint)(nativeVariant.variant_part.variant_union.uint32_data);
                case VarEnum.VT_UI8:
                    return (ulong)(nativeVariant.variant_part.variant_union.ulong_data);
				default:
					return 0;
            }
        }

        /// <summary>
        /// This method converts values stored in the unmanaged memory block (as a sequence of NativeVariants)
        /// to an array of managed objects. This method will not call the free method on references in the block.
        /// </summary>
        public unsafe object[] ConvertToObjects(IntPtr pNativeVariants, uint count)
        {
            NativeVariant[] nativeVariants = new NativeVariant[count];
            NativeVariant* pNativeVariant = null;
            for (int index = 0; index < count; index++)
            {
                if (index == 0)
                    pNativeVariant = (NativeVariant*)(pNativeVariants.ToPointer());
                else
                    pNativeVariant++;

                nativeVariants[index] = *pNativeVariant;                
            }

            return ConvertToObjects(nativeVariants);
        }
        
        /// <summary>
        /// This method converts an array of NativeVariants to an array of managed object.
        /// </summary>
        /// <param name="nativeVariants">The array of NativeVariants to convert</param>
        /// <returns>The array of objects as a result of the conversion.</returns>       
        public object[] ConvertToObjects(NativeVariant[] nativeVariants)
        {
            object[] objects = new object[nativeVariants.Length];
            for (int i = 0; i < nativeVariants.Length; i++)
            {
                try
                {
                    objects[i] = ConvertToObject(nativeVariants[i]);
                }
                catch (Exception e)
                {
                    objects[i] = 0;
                    log.Error(string.Format("Unable to convert the native variant object. {0}", e.Message));
                }
            }

            return objects;
        }

        /// <summary>
        /// This method converts an array of managed integers to an unmanaged integer pointer array.
        /// </summary>
        /// <param name="values">The array of managed integers to convert</param>
        /// <param name="nativeIntsPointer">The pointer to a block of memory where the converted native values should be placed</param>
        public unsafe void ConvertToNativeInts(Int32[] values, IntPtr nativeIntsPointer)
        {   
            int* pInt = (int*)nativeIntsPointer.ToPointer();
            for (uint i = 0; i < values.Length; i++)
            {                
                pInt[i] = values[i];                
            }            
        }

        /// <summary>
        /// This method converts an array of VariantValue types to and array of NativeVariants and then loads the
        /// native variants into the given pointer.
        /// </summary>
        /// <param name="values">The array of VariantValue types to convert</param>
        /// <param name="nativeVariantsPointer">The pointer to a block of memory that the converted variants will be loaded into</param>
        public unsafe void ConvertToNativeVariants(VariantValue[] values, IntPtr nativeVariantsPointer)
        {
            NativeVariant[] nativeVariants = ConvertToNativeVariants(values);
            NativeVariant* pNativeVariant = null;
            for (uint index = 0; index < nativeVariants.Length; index++)
            {
                if (index == 0)
                    pNativeVariant = (NativeVariant*)(nativeVariantsPointer.ToPointer());

                pNativeVariant[index] = nativeVariants[index];
            }
        }

        /// <summary>
        /// This method converts an array of VariantValue objects and creates an array of NativeVariant structs.
        /// </summary>
        /// <param name="values">The array of VariantValue objects to convert</param>
        /// <returns>The array of NativeVariant structures that is the result of the conversion</returns>
        public NativeVariant[] ConvertToNativeVariants(VariantValue[] values)
        {
            object[] objects = new object[values.Length];
            for (int index = 0; index < values.Length; index++)
            {
                if (values[index] != null)
                {
                    if (values[index].Value != null)
                        objects[index] = values[index].Value;
                    else
                        objects[index] = 0;
                }
                else
                    objects[index] = 0;
            }

            return ConvertToNativeVariants(objects);
        }

        /// <summary>
        /// This method converts an array of managed objects into an array of NativeVariant structs
        /// </summary>
        /// <param name="values">The array of objects to convert</param>
        /// <returns>The converted array of NativeVariants</returns>
        public NativeVariant[] ConvertToNativeVariants(object[] values)
        {
            NativeVariant[] nativeVariants = new NativeVariant[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                nativeVariants[i] = ConvertToNativeVariant(nativeVariants[i], values[i]);
            }
            return nativeVariants;
        }

        /// <summary>
        /// This method converts a single managed object to a NativeVariant.
        /// </summary>
        /// <param name="value">The object to convert</param>
        /// <returns>The converted NativeVariant struct</returns>
        public NativeVariant ConvertToNativeVariant(object value)
        {
            return ConvertToNativeVariant(new NativeVariant(), value);
        }

        private NativeVariant ConvertToNativeVariant(NativeVariant nativeVariant, object value)
        {
            Type type = value.GetType();
            IntPtr pStringBSTR = IntPtr.Zero;
            ushort uint16VTBSTR = Convert.ToUInt16(VarEnum.VT_BSTR);

            while (true)
            {
                if (type == typeof(sbyte))
                {
                    nativeVariant.variant_part.vt = Convert.ToUInt16(VarEnum.VT_I1);
                    nativeVariant.variant_part.variant_union.sbyte_data = (sbyte)value;
                    break;
                }
                else if (type == typeof(short))
                {
                    nativeVariant.variant_part.vt = Convert.ToUInt16(VarEnum.VT_I2);
                    nativeVariant.variant_part.variant_union.int16_data = (short)value;
                    break;
                }
                else if (type == typeof(int))
                {
                    nativeVariant.variant_part.vt = Convert.ToUInt16(VarEnum.VT_I4);
                    nativeVariant.variant_part.variant_union.int32_data = (int)value;
                    break;
                }
                else if (type == typeof(long))
                {
                    nativeVariant.variant_part.vt = Convert.ToUInt16(VarEnum.VT_I8);
                    nativeVariant.variant_part.variant_union.long_data = (long)value;
                    break;
                }
                else if (type == typeof(byte))
                {
                    nativeVariant.variant_part.vt = Convert.ToUInt16(VarEnum.VT_UI1);
                    nativeVariant.variant_part.variant_union.ubyte_data = (byte)value;
                    break;
                }
                else if (type == typeof(ushort))
                {
                    nativeVariant.variant_part.vt = Convert.ToUInt16(VarEnum.VT_UI2);
                    nativeVariant.variant_part.variant_union.uint16_data = (ushort)value;
                    break;
                }
                else if (type == typeof(uint))
                {
                    nativeVariant.variant_part.vt = Convert.ToUInt16(VarEnum.VT_UI4);
                    nativeVariant.variant_part.variant_union.uint32_data = (uint)value;
                    break;
                }
                else if (type == typeof(ulong))
                {
                    nativeVariant.variant_part.vt = Convert.ToUInt16(VarEnum.VT_UI8);
                    nativeVariant.variant_part.variant_union.ulong_data = (ulong)value;
                    break;
                }
                else if (type == typeof(float))
                {
                    nativeVariant.variant_part.vt = Convert.ToUInt16(VarEnum.VT_R4);
                    nativeVariant.variant_part.variant_union.float_data = (float)value;
                    break;
                }
                else if (type == typeof(double))
                {
                    nativeVariant.variant_part.vt = Convert.ToUInt16(VarEnum.VT_R8);
                    nativeVariant.variant_part.variant_union.double_data = (double)value;
                    break;
                }
                else if (type == typeof(bool))
                {
                    nativeVariant.variant_part.vt = Convert.ToUInt16(VarEnum.VT_BOOL);
                    nativeVariant.variant_part.variant_union.int16_data = Convert.ToInt16((bool)value);
                    break;
                }
                else if (type == typeof(DateTime))
                {
                    nativeVariant.variant_part.vt = Convert.ToUInt16(VarEnum.VT_DATE);
                    nativeVariant.variant_part.variant_union.double_data = ((DateTime)value).ToOADate();
                    break;
                }
                else if (type == typeof(string))
                {
                    // there is a significant performance hit for marshaling strings since this is not blittable data.
                    nativeVariant.variant_part.vt = uint16VTBSTR;
                    pStringBSTR = Marshal.StringToBSTR((string)value);

                    nativeVariant.variant_part.variant_union.pointer_data = pStringBSTR;
                    break;
                }
                else
                {
                    // Not valid
                    throw new ArgumentException("Unsupported variant type.");
                }
            }

            return nativeVariant;

        }

        public void FreeUnmanagedMemory(NativeVariant[] nativeVariants)
        {
            NativeVariant nativeVariant;
            for (int i = 0; i < nativeVariants.Length; i++)
            {                
                nativeVariant = nativeVariants[i];
                if (nativeVariant.variant_part.vt == Convert.ToUInt16(VarEnum.VT_BSTR))
                {
                    Marshal.FreeBSTR(nativeVariant.variant_part.variant_union.pointer_data);
                    continue;
                }
            }
        }

        /// <summary>
        /// This method converts an array of bool into an unmanaged array of HRESULT values
        /// </summary>
        public unsafe void ConvertFromBoolToHRESULT(Boolean[] values, IntPtr pNativeIntArray)
        {
            int* pInt = (int*)pNativeIntArray.ToPointer();
            int length = values.Length;
            for (int i = 0; i < length; i++)
            {
                pInt[i] = values[i] ? 0 : unchecked((int)0x80004005);
            }
        }

        /// <summary>
        /// This method converts the managed object pointer into an array of int
        /// </summary>
        public unsafe Int32[] ConvertToInts(IntPtr pNativeIntArray, uint count)
        {
            Int32[] values = new Int32[count];
            int* pInt = (int*)pNativeIntArray.ToPointer();
            for (uint i = 0; i < values.Length; i++)
            {
                values[i] = pInt[i];
            }

            return values;
        }

        /// <summary>
        /// This method converts the managed object pointer into an array of short
        /// </summary>
        public unsafe Int16[] ConvertToShorts(IntPtr pNativeShortArray, uint count)
        {
            Int16[] values = new Int16[count];
            Int16* pInt = (Int16*)pNativeShortArray.ToPointer();
            for (uint i = 0; i < values.Length; i++)
            {
                values[i] = pInt[i];
            }

            return values;
        }
    }
    
}
