/*
 * Static helpers for string encryption and for text files in the DATA folder under
 * Application.dataPath.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class Helper
{
    public static string EncryptString(string str, string key) {
        string result;
        UTF8Encoding utf8 = new UTF8Encoding();
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        // The MD5 hash of the UTF-8 key is 16 bytes, which gives a two-key TripleDES key. ECB mode
        // with PKCS7 padding is used and the ciphertext is returned as Base64, so decryption needs
        // the same key text and settings.
        byte[] aKey = md5.ComputeHash(utf8.GetBytes(key));
        var tripleDes = new TripleDESCryptoServiceProvider { Key = aKey, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
        byte[] plainData = utf8.GetBytes(str);
        try {
            // Encryption failures are not caught; the finally block only clears the providers
            // before the exception passes on.
            byte[] bytes = tripleDes.CreateEncryptor().TransformFinalBlock(plainData, 0, plainData.Length);
            result = Convert.ToBase64String(bytes);
        } finally {
            tripleDes.Clear();
            md5.Clear();
        }
        return result;
    }

    public static string DecryptString(string str, string key) {
        byte[] plainBytes;
        UTF8Encoding utf8 = new UTF8Encoding();
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] keyArray = md5.ComputeHash(utf8.GetBytes(key));
        var tripleDes = new TripleDESCryptoServiceProvider { Key = keyArray, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
        try {
            // Bad Base64 or a failed decrypt both end in the catch, which logs the error and
            // returns an empty string.
            byte[] decryData = Convert.FromBase64String(str);
            plainBytes = tripleDes.CreateDecryptor().TransformFinalBlock(decryData, 0, decryData.Length);
        } catch (Exception ex) {
            Debug.LogError("DecryptString failed. return empty string." + ex.Message);
            return "";
        } finally {
            tripleDes.Clear();
            md5.Clear();
        }

        return utf8.GetString(plainBytes);
    }



    public static string ReadText(string fileName) {
        string pathStr = Application.dataPath + "/DATA/" + fileName;
        // Returns null, not an empty string, when the file does not exist.
        if (File.Exists(pathStr)) {
            StreamReader sr = new StreamReader(pathStr);
            string outputStr = sr.ReadToEnd();
            sr.Close();
            return outputStr;
        } else {
            return null;
        }
    }

    public static bool WriteText(string fileName, string text) {
        try {
            string pathStr = Application.dataPath + "/DATA/" + fileName;
            Debug.Log(pathStr);
            Debug.Log(text);
            // Overwrites any existing file. Any failure, such as a missing DATA folder, makes the
            // method return false. The path and the full text are logged first.
            StreamWriter sw = new StreamWriter(pathStr);
            sw.Write(text);
            sw.Flush();
            sw.Close();
            return true;
        } catch (Exception) {
            return false;
        }
    }

}
