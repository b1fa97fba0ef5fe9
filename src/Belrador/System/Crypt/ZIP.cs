/*
 * Builds and reads password-protected zip archives in memory with SharpZipLib. Unzip returns only
 * the first entry's bytes and decrypts with ClientInfo.MasterPassword unless a password is passed.
 * The ToZip overloads and ToZipAfterPayment pack UTF-8 text or bytes into entries encrypted with
 * ClientInfo.UserToken. UnzipEach hands every entry to a delegate, UnzipFile extracts from a file
 * on disk, and ContentsCount only counts entries. A static buffer sized by BufferSize is shared,
 * and the copies in Unzip, UnzipEach and UnzipFile run under a lock on it.
 */
using System;
using System.IO;
using System.Collections.Generic;

using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

using UnityEngine;
namespace Belrador.System.Crypt
{
  /// <summary>
  /// サービスから返信されたバイナリデータを解凍するためのクラス
  /// </summary>
  public class Zip
  {
    static int m_bufferSize = 4096;
    static byte[] m_buffer = new byte[Zip.m_bufferSize];
    #region Public properties

    public static int BufferSize
    {
      get { return m_bufferSize; }
      // The setter allocates a new array of the given size in place of the old one.
      set
      {
        m_bufferSize = value;
        m_buffer = new byte[Zip.m_bufferSize];
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// zip圧縮されたバックエンドサービスのレスポンスを解凍して返す
    /// </summary>
    /// <param name="zipped">
    /// バックエンドサービスから返信されたzip圧縮データ
    /// </param>
    /// <returns>
    /// 解凍されたバックエンドサービスのレスポンスコンテンツ
    /// </returns>
    public static byte[] Unzip(byte[] zipped, string password = null)
    {
      // Stays empty when the archive has no entry.
      var unzippedData = new byte[0];

      using (var zippedStream = new MemoryStream(zipped))
      using (var zis = new ZipInputStream(zippedStream)) {
        // The password must be set before GetNextEntry so that an encrypted entry can be read.
        zis.Password = password ?? ClientInfo.MasterPassword;
        ZipEntry entry = zis.GetNextEntry();
        // Entries after the first are ignored.
        if (entry != null) {
          DebugCommon.Trace(string.Format("Processing zipentry: {0} size: {1}, isCrypted: {2}",
            entry.Name, entry.Size, entry.IsCrypted));

          lock (m_buffer) {
            using (var unzippedDataStream = new MemoryStream())
            {
              // This copy uses its own 1024-byte buffer, not the shared one.
              StreamUtils.Copy(zis, unzippedDataStream, new byte[1024]);
              unzippedData = unzippedDataStream.ToArray();
              unzippedDataStream.Close();
            }
          }
        }
        zis.Close();
        zippedStream.Close();
      }
      return unzippedData;
    }
    #endregion

    public static byte[] ToZip(string sourceString, string password = null) {
      return ToZip(global::System.Text.Encoding.UTF8.GetBytes(sourceString), password);
    }

    /// <summary>
    /// Always writes one entry named "zipEntry"; the password defaults to ClientInfo.UserToken.
    /// </summary>
    public static byte[] ToZip(byte[] source, string password = null) {
      var unzippedDataStream = new MemoryStream(source);
      using (var zippedStream = new MemoryStream()) {
        using (var zipStream = new ZipOutputStream(zippedStream)) {
          zipStream.Password = password ?? (string) ClientInfo.UserToken;
          var zipEntry = new ZipEntry("zipEntry");

          zipStream.PutNextEntry(zipEntry);
          StreamUtils.Copy(unzippedDataStream, zipStream, new byte[1048]);
          zipStream.CloseEntry();
          // Close writes the archive's central directory, and with IsStreamOwner false it leaves
          // zippedStream open, so ToArray afterwards returns the finished archive.
          zipStream.IsStreamOwner = false;
          zipStream.Close();

          return zippedStream.ToArray();
        }
      }
    }

    /// <summary>
    /// レシートを検証するZip圧縮を行う
    /// </summary>
    /// <param name="mstShopCode">店舗コード</param>
    /// <param name="purchaseToken">購入トークン</param>
    /// <param name="receiptDateBase64">Base64のレシートデータ</param>
    /// <returns>圧縮データ</returns>
    public static byte[] ToZipAfterPayment(string mstShopCode,
                                           string purchaseToken,
                                           string receiptDateBase64)
    {
      // Writes three entries in a fixed order (mst_shop_code, purchase_token, receipt_data), each
      // holding the UTF-8 bytes of its argument.
      var unzippedDataStream = new MemoryStream[3];

      unzippedDataStream[0] =
        new MemoryStream(global::System.Text.Encoding.UTF8.GetBytes(mstShopCode));
      unzippedDataStream[1] =
        new MemoryStream(global::System.Text.Encoding.UTF8.GetBytes(purchaseToken));
      unzippedDataStream[2] =
        new MemoryStream(global::System.Text.Encoding.UTF8.GetBytes(receiptDateBase64));

      ZipEntry[] zipEntry = new ZipEntry[3];
      zipEntry[0] = new ZipEntry("mst_shop_code");
      zipEntry[1] = new ZipEntry("purchase_token");
      zipEntry[2] = new ZipEntry("receipt_data");

      var zippedStream = new MemoryStream();
      var zipStream = new ZipOutputStream(zippedStream);
      zipStream.Password = ClientInfo.UserToken.Value;
      // With Zip64 off, sizes are written in plain 32-bit fields, so readers without Zip64 support
      // can open the archive.
      zipStream.UseZip64 = UseZip64.Off;
      for (int i = 0; i < 3; i++) {
        zipStream.PutNextEntry(zipEntry[i]);
        StreamUtils.Copy(unzippedDataStream[i], zipStream, new byte[2048]);
        zipStream.CloseEntry();
      }
      zipStream.IsStreamOwner = false;
      zipStream.Close();

      return zippedStream.ToArray();
    }

    /// <summary>
    /// 引数で指定したZip圧縮を行う
    /// </summary>
    /// <param name="zippedParams">圧縮データ</param>
    /// <returns>圧縮後の配列</returns>
    public static byte[] ToZip(Dictionary<string, object> zippedParams)
    {
      // Each value must be exactly a string, taken as UTF-8, or a byte[]; any other type throws
      // NotSupportedException before anything is written.
      var unzippedDataStream = new MemoryStream[zippedParams.Count];
      int i = 0;
      foreach (var dataName in zippedParams.Keys) {
        var unzippedData = zippedParams[dataName];
        byte[] unzippedBytes = null;
        if (unzippedData.GetType() == typeof(string)) {
          unzippedBytes = global::System.Text.Encoding.UTF8.GetBytes(
            unzippedData as string);
        } else if (unzippedData.GetType() == typeof(byte[])) {
          unzippedBytes = unzippedData as byte[];
        } else {
          throw new NotSupportedException();
        }
        unzippedDataStream[i] = new MemoryStream(unzippedBytes);
        i++;
      }

      var zipEntries = new ZipEntry[zippedParams.Count];
      int j = 0;
      // Names and streams are paired by position, relying on both loops over the same unmodified
      // Keys enumerating in the same order. For example, with {"a": "x", "b": bytes}, entry a
      // holds "x" and entry b holds the bytes.
      foreach (var dataName in zippedParams.Keys) {
        zipEntries[j] = new ZipEntry(dataName);
        j++;
      }

      var zippedStream = new MemoryStream();
      var zipStream = new ZipOutputStream(zippedStream);
      zipStream.Password = ClientInfo.UserToken.Value;
      zipStream.UseZip64 = UseZip64.Off;
      int k = 0;
      foreach (var zipEntry in zipEntries) {
        zipStream.PutNextEntry(zipEntry);
        StreamUtils.Copy(unzippedDataStream[k], zipStream, new byte[2048]);
        zipStream.CloseEntry();
        k++;
      }
      zipStream.IsStreamOwner = false;
      zipStream.Close();

      return zippedStream.ToArray();
    }

    #region extend methods
    /// <summary>
    /// zip圧縮されたバックエンドサービスのレスポンスを解凍して、
    /// 解凍されたコンテンツを引数に指定したデリゲートで処理する
    /// </summary>
    /// <remarks>
    /// zipファイル内の各ファイルに対して実行可能な、拡張メソッド
    /// 特にzipファイル内のファイルを取りだしたり削除したりする場合は、
    /// 引数に指定したデリゲートのスコープの中で取りだしたり削除したりする。
    /// </remarks>
    /// <param name="zipped">
    /// バックエンドサービスから返信されたzip圧縮データ
    /// </param>
    /// <param name="unzippedDataProcessor">
    /// 解凍された各データに対して呼び出されるデリゲート。
    /// 引数にはエントリ名と解凍されたデータが渡される 
    /// </param>
    public static void UnzipEach(byte[] zipped,
      Action<string, byte[]> unzippedDataProcessor)
    {
      using (var zippedStream = new MemoryStream(zipped))
      using (var zis = new ZipInputStream(zippedStream)) {
        ZipEntry entry;
        // Loops until GetNextEntry returns null, so every entry reaches the delegate in archive
        // order.
        while ((entry = zis.GetNextEntry()) != null) {
          DebugCommon.Trace(string.Format("Processing zipentry: {0} size: {1}, isCrypted: {2}",
            entry.Name, entry.Size, entry.IsCrypted));
          using (var unzippedDataStream = new MemoryStream()) {
            lock (m_buffer) {
              StreamUtils.Copy(zis, unzippedDataStream, m_buffer);
              var bytes = unzippedDataStream.ToArray();
              // The delegate runs while the lock is held and receives a fresh array for each entry
              // from ToArray.
              unzippedDataProcessor(entry.Name, bytes);
              unzippedDataStream.Close();
            }
          }
        }
        zis.Close();
        zippedStream.Close();
      }
    }

    public static void UnzipFile(string zipPath, string savePath, string password = null)
    {
      try {
        using (var fs = File.OpenRead(zipPath)) {
          var zip = new ZipFile(fs);
          if (password != null) {
            zip.Password = password;
          }
          // File.Create truncates savePath for each entry, so with several entries the file holds
          // only the last one.
          foreach (ZipEntry zipData in zip) {
            lock (m_buffer) {
              using (var streamWriter = File.Create(savePath)) {
                Stream input = zip.GetInputStream(zipData);
                StreamUtils.Copy(input, streamWriter, m_buffer);
              }
            }
          }
        }
      } finally {
      }
    }

    /// <summary>
    /// zip圧縮されたバックエンドサービスのレスポンスを解凍して、
    /// 解凍されたファイルの数を数える
    /// </summary>
    /// <remarks>
    /// zipファイル内の個数を調べるときに使えるかもしれない
    /// </remarks>
    /// <param name="zipped">
    /// バックエンドサービスから返信されたzip圧縮データ
    /// </param>
    /// <returns>解凍されたファイルの個数</returns>
    public static int ContentsCount(byte[] zipped)
    {
      using (var zippedStream = new MemoryStream(zipped))
      using (var zis = new ZipInputStream(zippedStream)) {
        int counter = 0;
        // Walks the entry headers without copying data out; an archive with no entries gives 0.
        while (zis.GetNextEntry() != null) {
          counter++;
        }
        return counter;
      }
    }
    #endregion
  }
}
