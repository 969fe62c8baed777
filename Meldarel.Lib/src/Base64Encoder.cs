/*
 * Holds a byte array and turns it into Base64 text, returned as a char array.
 */
using System;

namespace Meldarel.Lib
{
    internal class Base64Encoder
    {
        private byte[] source;

        public Base64Encoder(byte[] input)
        {
            source = input;
        }

        public char[] GetEncoded()
        {
            return Convert.ToBase64String(source).ToCharArray();
        }
    }
}
