/*
 * Converts text to and from Base64 of its UTF-8 bytes, and writes or reads that encoded text as a
 * file. EncryptBase64ToFile encodes the text and creates or overwrites the file.
 * DecryptBase64FromFile reads the whole file and decodes it, so a file written by one is read back
 * as the original text by the other.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class CryptographyUtilities
{
    public CryptographyUtilities()
    {
    }

    public static void EncryptBase64ToFile(string inputText, string outputFilePath)
    {
        // Null or empty text writes nothing, so any existing file at the path is left unchanged.
        if (string.IsNullOrEmpty(inputText))
        {
            return;
        }
        FileStream outputStream = new FileStream(outputFilePath, FileMode.Create, FileAccess.Write);
        StreamWriter writer = new StreamWriter(outputStream);

        writer.Write(GetBase64FromUTF8(inputText));

        outputStream.Flush();
        writer.Flush();
        outputStream.Close();
        writer.Close();
    }

    public static string DecryptBase64FromFile(string inputFilePath)
    {
        // A missing path or file returns null instead of throwing.
        if (string.IsNullOrEmpty(inputFilePath) || !File.Exists(inputFilePath))
        {
            return null;
        }
        FileStream inputStream = new FileStream(inputFilePath, FileMode.Open, FileAccess.Read);
        StreamReader reader = new StreamReader(inputStream);

        string result = GetUTF8FromBase64(reader.ReadToEnd());

        inputStream.Close();
        reader.Close();

        return result;
    }

    public static string GetBase64FromUTF8(string utf8String)
    {
        byte[] stringBytes = Encoding.UTF8.GetBytes(utf8String);
        string result = Convert.ToBase64String(stringBytes);
        return result;
    }

    public static string GetUTF8FromBase64(string base64String)
    {
        byte[] stringBytes = Convert.FromBase64String(base64String);
        string result = Encoding.UTF8.GetString(stringBytes);
        return result;
    }

}
