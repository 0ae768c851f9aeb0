using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class Helper
{
    public static string EncryptString(string str, string key) {
        string result;
        UTF8Encoding u = new UTF8Encoding();
        MD5CryptoServiceProvider m = new MD5CryptoServiceProvider();
        byte[] aKey = m.ComputeHash(u.GetBytes(key));
        var ams = new TripleDESCryptoServiceProvider { Key = aKey, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
        byte[] plainData = u.GetBytes(str);
        try {
            byte[] bytes = ams.CreateEncryptor().TransformFinalBlock(plainData, 0, plainData.Length);
            result = Convert.ToBase64String(bytes);
        } finally {
            ams.Clear();
            m.Clear();
        }
        return result;
    }

    public static string DecryptString(string str, string key) {
        byte[] msData;
        UTF8Encoding u = new UTF8Encoding();
        MD5CryptoServiceProvider m = new MD5CryptoServiceProvider();
        byte[] keyArray = m.ComputeHash(u.GetBytes(key));
        var dsp = new TripleDESCryptoServiceProvider { Key = keyArray, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
        try {
            byte[] decryData = Convert.FromBase64String(str);
            msData = dsp.CreateDecryptor().TransformFinalBlock(decryData, 0, decryData.Length);
        } catch (Exception ex) {
            Debug.LogError("DecryptString failed. return empty string." + ex.Message);
            return "";
        } finally {
            dsp.Clear();
            m.Clear();
        }

        return u.GetString(msData);
    }



    public static string ReadText(string fileName) {
        string pathStr = Application.dataPath + "/DATA/" + fileName;
        if (File.Exists(pathStr)) {
            StreamReader sr = new StreamReader(pathStr);
            string outputStr = sr.ReadToEnd();
            sr.Close();
            return outputStr;
        } else {
            return null;
        }
    }

    public static bool WriteText(string fileName, string jsd) {
        try {
            string pathStr = Application.dataPath + "/DATA/" + fileName;
            Debug.Log(pathStr);
            Debug.Log(jsd);
            StreamWriter sw = new StreamWriter(pathStr);
            sw.Write(jsd);
            sw.Flush();
            sw.Close();
            return true;
        } catch (Exception) {
            return false;
        }
    }

}
