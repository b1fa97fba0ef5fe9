/*
 * Encrypts strings into RSA blocks and decrypts them back, using BouncyCastle's RSA engine with
 * PKCS#1 v1.5 padding. The public key for encryption comes from the PEM text
 * EncryptedData.store.PublicKeyForRequest, and the private key for decryption from the key pair in
 * SecretKeyForResponse. Each cipher is built on first use and then cached in a static field. The
 * static constructor copies EncryptKey.Instance.Key into EncryptedDataStore.key before any static
 * member runs.
 */
using System.IO;
using System.Text;

using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.OpenSsl;

namespace Belrador.System.Crypt
{
  /// <summary>
  /// RSA による暗号化と復号を行うクラス
  /// </summary>
  public class RSA
  {
    private static RSA m_encrypter;
    private static RSA m_decrypter;
    private IAsymmetricBlockCipher m_cipher;

    /// <summary>
    /// isEncrypt true pairs with a public key and false with a private key.
    /// </summary>
    private RSA(bool isEncrypt, ICipherParameters param)
    {
      m_cipher = new Pkcs1Encoding(new RsaEngine());
      m_cipher.Init(isEncrypt, param);
    }

    static RSA()
    {
      EncryptedDataStore.key = EncryptKey.Instance.Key;
    }

    /// <summary>
    /// The UTF-8 bytes must fit in one block; the result is traced as space-separated hex pairs
    /// before it is returned.
    /// </summary>
    public static byte[] encrypt(string source)
    {
      byte[] sourceBytes = Encoding.UTF8.GetBytes(source);
      byte[] encrypted = encrypter.perform(sourceBytes);
      DebugCommon.Trace("encrypted length: " + encrypted.Length);
      StringBuilder builder = new StringBuilder();
      foreach (byte b in encrypted) {
        builder.Append(b.ToString("x2"));
        builder.Append(" ");
      }
      DebugCommon.Trace("hex: " + builder.ToString());
      return encrypted;
    }

    public static string decrypt(byte[] source)
    {
      byte[] decrypted = decrypter.perform(source);
      string result = Encoding.UTF8.GetString(decrypted);
      return result;
    }

    private static RSA encrypter
    {
      get
      {
        if (m_encrypter != null) {
          return m_encrypter;
        }
        var reader = new StringReader(EncryptedData.store.PublicKeyForRequest);
        var pemReader = new PemReader(reader);
        var key = (AsymmetricKeyParameter) pemReader.ReadObject();
        m_encrypter = new RSA(true, key);
        return m_encrypter;
      }
    }

    private static RSA decrypter
    {
      get
      {
        if (m_decrypter != null) {
          return m_decrypter;
        }
        var reader = new StringReader(EncryptedData.store.SecretKeyForResponse);
        var pemReader = new PemReader(reader);
        // The PEM holds a full key pair, and only its private half is used.
        var keyPair = (AsymmetricCipherKeyPair) pemReader.ReadObject();
        m_decrypter = new RSA(false, keyPair.Private);
        return m_decrypter;
      }
    }

    public byte[] perform(byte[] source)
    {
      // Makes one ProcessBlock call, so input longer than one RSA block is not split across
      // blocks.
      return m_cipher.ProcessBlock(source, 0, source.Length);
    }
  }
}
