/*
 * Encrypts and decrypts strings with Triple DES in ECB mode with PKCS7 padding, and passes the
 * ciphertext as Base64. A string decrypts only with the same key text and the same useHashing flag
 * that encrypted it.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Meldarel.Seguranca
{
  public static class CSeguranca
  {
    public static string TRESDESECBEncrypt(string toEncrypt, string securityKey, bool useHashing = true)
    {
      byte[] keyArray;
      byte[] encryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

      // MD5 turns any key text into 16 bytes, a length TripleDES accepts; without hashing, the raw
      // UTF-8 bytes must already be 16 or 24 long, or setting Key throws.
      if (useHashing)
      {
        var hashmd5 = new MD5CryptoServiceProvider();
        keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(securityKey));
        hashmd5.Clear();
      }
      else
        keyArray = UTF8Encoding.UTF8.GetBytes(securityKey);

      var tdes = new TripleDESCryptoServiceProvider();
      tdes.Key = keyArray;
      tdes.Mode = CipherMode.ECB;
      tdes.Padding = PaddingMode.PKCS7;

      ICryptoTransform cTransform = tdes.CreateEncryptor();
      // PKCS7 pads to whole 8-byte blocks: a 5-byte input gives 8 bytes, which Base64 writes as 12
      // characters.
      byte[] resultArray = cTransform.TransformFinalBlock(encryptArray, 0, encryptArray.Length);
      tdes.Clear();
      return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    public static string TRESDESECBDecrypt(string cipherString, string securityKey, bool useHashing = true)
    {
      // An empty string returns an empty string without touching the key.
      if (!cipherString.Equals(""))
      {
        byte[] keyArray;
        byte[] toEncryptArray = Convert.FromBase64String(cipherString);

        if (useHashing)
        {
          var hashmd5 = new MD5CryptoServiceProvider();
          keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(securityKey));
          hashmd5.Clear();
        }
        else
          keyArray = UTF8Encoding.UTF8.GetBytes(securityKey);

        var tdes = new TripleDESCryptoServiceProvider();
        tdes.Key = keyArray;
        tdes.Mode = CipherMode.ECB;
        tdes.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = tdes.CreateDecryptor();
        byte[] resultArray =
                    cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        tdes.Clear();
        return UTF8Encoding.UTF8.GetString(resultArray);
      }
      else
        return "";
    }
  }
}
