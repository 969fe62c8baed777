/*
 * Holds a char array and decodes all of it from Base64 into bytes via Convert.
 */
using System;

namespace Meldarel.Lib
{
    internal class Base64Decoder
    {
        private char[] source;

        public Base64Decoder(char[] input)
        {
            source = input;
        }

        public byte[] GetDecoded()
        {
            return Convert.FromBase64CharArray(source, 0, source.Length);
        }
    }
}
