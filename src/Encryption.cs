/*
 * Encrypts and decrypts strings with AES through RijndaelManaged in ECB mode with PKCS7 padding,
 * using keyValue as UTF-8 key bytes. The OnBtn methods log and return an empty string for empty
 * input; otherwise encryption yields Base64 ciphertext, which decryption turns back into the UTF-8
 * text.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
/// <summary>
/// 加密解密工具
/// </summary>
public static class  Encryption
{
    /// <summary>
    /// 定义加密秘钥----必须为32位
    /// </summary>
    static string keyValue = "PLACEHOLDER_KEY_32_CHARACTERS___";

    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="text">Text.输入</param>
    public static string OnBtnEncryption(string text)
    {
        if (text.Length != 0)
        {
            return ConductEncryption(text, keyValue);
        }
        else
        {
            Debug.Log("请输入加密内容");
        }
        return "";
    }
    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="_input">输入待加密的字符串</param>
    /// <param name="_keyValue">加密的秘钥</param>
    /// <returns></returns>
    static string ConductEncryption(string _input, string _keyValue)
    {
        // After UTF-8 encoding the key must be 16, 24 or 32 bytes long, or setting Key throws; 32
        // bytes selects a 256-bit key.
        byte[] keyArray = Encoding.UTF8.GetBytes(_keyValue);
        //使用RijndaelManaged实现AES加密算法
        using RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.Key = keyArray;
        rijndael.Mode = CipherMode.ECB;//加密模式
        rijndael.Padding = PaddingMode.PKCS7;//填充模式
        using ICryptoTransform cTransForm = rijndael.CreateEncryptor();
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(_input);
        // PKCS7 always adds padding, so a 5-byte input becomes one 16-byte block (24 Base64
        // characters) and a 16-byte input becomes 32 bytes (44 characters).
        byte[] resultArray = cTransForm.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="text">Text.输入</param>
    public static string OnBtnDecrypt(string text)
    {
        if (text.Length != 0)
        {
            return ConductDecrypt(text, keyValue);
        }
        else
        {
            Debug.Log("请输入需要解密的值");
        }
        return "";
    }
    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="_valueDense">加密结果</param>
    /// <param name="_keyValue">秘钥</param>
    /// <returns></returns>
    static string ConductDecrypt(string _valueDense, string _keyValue)
    {
        byte[] keyArray = Encoding.UTF8.GetBytes(_keyValue);
        using RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.Key = keyArray;
        rijndael.Mode = CipherMode.ECB;//加密模式
        rijndael.Padding = PaddingMode.PKCS7;//填充模式
        using ICryptoTransform cTransForm = rijndael.CreateDecryptor();
        // Malformed Base64 throws FormatException here, and a wrong key or damaged ciphertext
        // usually fails the padding check below with a CryptographicException.
        byte[] encryptedArray = System.Convert.FromBase64String(_valueDense);
        byte[] resultArray = cTransForm.TransformFinalBlock(encryptedArray, 0, encryptedArray.Length);
        return Encoding.UTF8.GetString(resultArray);
    }
}
