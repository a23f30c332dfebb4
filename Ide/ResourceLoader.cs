/*
 * Serves numeric constants by index from arrays that are loaded once from an embedded assembly
 * resource, and rebuilds typed arrays from byte buffers. The nested cache's static constructor
 * builds a delegate to GetResourceName, then creates the single instance. That instance opens the
 * manifest stream of that name, passes it through StreamWrapper.bvu and reads four count-prefixed
 * sections in a fixed order: ints, longs, floats and doubles. DeserializeArray reads one array,
 * made of a header followed by its elements, from a byte buffer.
 */
using Common;
using System;

internal class ResourceLoader
{
    /// <summary>
    /// The first call to any getter runs ArrayCache's static constructor, which loads all four
    /// arrays. An index out of range throws IndexOutOfRangeException. If a section's decoded count
    /// was zero or less, its array stays null and every lookup into it throws
    /// NullReferenceException.
    /// </summary>
    public static int GetInt(int index)
    {
        return ArrayCache.Instance.Ints[index];
    }

    public static long GetLong(int index)
    {
        return ArrayCache.Instance.Longs[index];
    }

    public static float GetFloat(int index)
    {
        return ArrayCache.Instance.Floats[index];
    }

    public static double GetDouble(int index)
    {
        return ArrayCache.Instance.Doubles[index];
    }

    /// <summary>
    /// The name endings of the action menu's tab pictures ("Tabs control.{name}.png"), untouched and
    /// touched (own names: the pictures are not in the repository).
    /// </summary>
    public const string IconNotTouchedName = "IconNotTouched";
    public const string IconTouchedName = "IconTouched";

    private class ArrayCache
    {
        private static readonly ResourceNameGetter nameGetter;

        internal static readonly ArrayCache Instance;

        internal int[] Ints;

        internal long[] Longs;

        internal float[] Floats;

        internal double[] Doubles;

        static ArrayCache()
        {
            // This must run before Instance is created, because the constructor calls
            // nameGetter(); with the two lines swapped, the delegate would still be null there.
            nameGetter = new ResourceNameGetter(GetResourceName);
            Instance = new ArrayCache();
        }

        private ArrayCache()
        {
            System.IO.Stream stream = StreamWrapper.bvu(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(nameGetter()));

            Load(stream);
        }

        private void Load(System.IO.Stream stream)
        {
            int num;

            System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream);

            // Each section starts with an Int32 count XORed with its own fixed constant, and the
            // same constant decodes it here.
            num = (binaryReader.ReadInt32() ^ 1949447665);

            if (num > 0)
            {
                Ints = new int[num];

                // Slots are filled from the last index down to 0, so the stored order is reversed:
                // with a count of 3, the first value read lands in Ints[2] and the last in
                // Ints[0].
                while ((num = (num - 1)) >= 0)
                {
                    Ints[num] = (binaryReader.ReadInt32() ^ 1164516773);
                }
            }

            num = (binaryReader.ReadInt32() ^ 1541638919);

            if (num > 0)
            {
                Longs = new long[num];

                while ((num = (num - 1)) >= 0)
                {
                    // The constant is a long, so the whole 64-bit value is XORed with it.
                    Longs[num] = (binaryReader.ReadInt64() ^ 801942757L);
                }
            }

            num = (binaryReader.ReadInt32() ^ 828957486);

            if (num > 0)
            {
                Floats = new float[num];

                while ((num = (num - 1)) >= 0)
                {
                    // Floats and doubles are read as raw values, with no XOR step.
                    Floats[num] = binaryReader.ReadSingle();
                }
            }

            num = (binaryReader.ReadInt32() ^ 607410016);

            if (num > 0)
            {
                Doubles = new double[num];

                while ((num = (num - 1)) >= 0)
                {
                    Doubles[num] = binaryReader.ReadDouble();
                }
            }
        }

        /// <summary>
        /// Reads the format Int32 length XORed with a constant, then a type-name string, then a
        /// kind byte. Kind 1 yields byte[] and kind 2 yields char[]; both skip the type name. Any
        /// other kind builds an array of the named type.
        /// </summary>
        internal static System.Array ReadArray(System.IO.Stream stream)
        {
            System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream);

            int num = (binaryReader.ReadInt32() ^ 1325442882);

            string text = binaryReader.ReadString();

            byte b = binaryReader.ReadByte();

            if (b == 1)
            {
                byte[] array = new byte[num];

                binaryReader.Read(array, 0, num);

                return array;
            }

            if (b == 2)
            {
                return binaryReader.ReadChars(num);
            }

            // Passing true makes GetType throw if the name cannot be resolved. Each boxed value
            // must fit this element type, or SetValue throws.
            System.Array array2 = System.Array.CreateInstance(System.Type.GetType(text, true), num);

            ReadElements(b, array2, num, binaryReader);

            return array2;
        }

        private static void ReadElements(byte kind, System.Array target, int count, System.IO.BinaryReader reader)
        {
            // Unlike Load, elements are stored in ascending index order. With a count of 0 the
            // loop never runs, so even an unknown kind returns an empty array.
            for (int num = 0; num < count; num++)
            {
                object obj;

                switch (kind)
                {
                    case 3:
                        obj = reader.ReadBoolean();
                        break;

                    case 4:
                        obj = reader.ReadDouble();
                        break;

                    case 5:
                        obj = reader.ReadInt16();
                        break;

                    case 6:
                        obj = reader.ReadInt32();
                        break;

                    case 7:
                        obj = reader.ReadInt64();
                        break;

                    case 8:
                        obj = reader.ReadSByte();
                        break;

                    case 9:
                        obj = reader.ReadSingle();
                        break;

                    case 10:
                        obj = reader.ReadUInt16();
                        break;

                    case 11:
                        obj = reader.ReadUInt32();
                        break;

                    case 12:
                        obj = reader.ReadUInt64();
                        break;

                    case 13:
                        obj = reader.ReadDecimal();
                        break;

                    // Kind 0 or any value above 13 reaches this point once there is at least one
                    // element.
                    default:
                        throw new System.InvalidOperationException();
                }

                target.SetValue(obj, num);
            }
        }
    }

    private delegate string ResourceNameGetter();

    public static System.Array DeserializeArray(byte[] data)
    {
        // The finally block disposes the wrapped stream even when reading throws.
        System.IO.Stream stream = StreamWrapper.bvu(new System.IO.MemoryStream(data));

        try
        {
            return ArrayCache.ReadArray(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static string GetResourceName()
    {
        // Builds the resource name by XORing each character with a fixed constant, working from
        // the last character back to the first.
        char[] array = "\u00d4\u00e7\u00cf\u00d7".ToCharArray();

        int num = array.Length;

        while ((num = (num - 1)) >= 0)
        {
            array[num] = (char)(array[num] ^ 134);
        }

        return new string(array);
    }
}
