/*
 * Encrypts for the server: RSA with the project's public key (OAEP padding with SHA-1) for short
 * secrets such as the login password or an AES key, returned as Base64 text, and AES-CBC with PKCS7
 * padding for longer payloads. The private half of the key is kept by the server only.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class Crypto
{
    const string PublicKeyXml = "<RSAKeyValue><Modulus>pBthO4OJppuNp7+/VzvYXZAPj8yyY/iT6CDkHGwD7H4skarSDQiLc1ez2ZL0JcFZ7PkfhbJdAnY3OT8lfFKF1KPT775gFyxwCUcH7UqAAyoXzzNUSmn2Nk6oAX6xYOuhL0SznxS3Tnpg6s5R50Kj4TiFdZRr0SYdULhWl4E7FnjwsWFZ01HknHqLZ87YusFThp6IHE3mJ0o4D1flvfUFUl7E2IY3X8NV8aEiTbz4pt+eIvLkM/pyw7PhYC+phkn1jGhE3RuTBrlcK70O01qGmLh9oEs+DMJcRl6wiFq+61FaaxKiaocwyapQYX3Tl4VU9fpwNPzlubh3JrQfdbVMLQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

    /// <summary>
    /// RSA-OAEP (SHA-1) of the bytes with the server's public key, as Base64.
    /// </summary>
    public static string PublicKeyEncrypt(byte[] data)
    {
        using (RSA rsa = RSA.Create())
        {
            rsa.FromXmlString(PublicKeyXml);
            return Convert.ToBase64String(rsa.Encrypt(data, RSAEncryptionPadding.OaepSHA1));
        }
    }

    /// <summary>
    /// RSA-OAEP (SHA-1) of the text's UTF-8 bytes with the server's public key, as Base64.
    /// </summary>
    public static string PublicKeyEncrypt(string text)
    {
        return PublicKeyEncrypt(Encoding.UTF8.GetBytes(text));
    }

    /// <summary>
    /// AES-CBC with PKCS7 padding of the data under the given key and IV.
    /// </summary>
    public static byte[] AESEncrypt(byte[] data, byte[] key, byte[] iv)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (ICryptoTransform encryptor = aes.CreateEncryptor(key, iv))
            {
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
