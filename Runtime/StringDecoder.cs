/// <summary>
/// Decodes a string by XOR-ing each character with the low 16 bits of the key.
/// </summary>
internal sealed class StringDecoder {
    public static string Decode(string text, int key) {
        char[] array = text.ToCharArray();

        for (int i = array.Length - 1; i >= 0; i--) {
            array[i] = (char)(array[i] ^ key);
        }

        return new string(array);
    }
}
