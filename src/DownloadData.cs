/// <summary>
/// Holds one downloaded item: its content record, target subdirectory, file name and zipped bytes.
/// EOD is a shared instance with every field null.
/// </summary>
public class DownloadData
{
  public string SubDirName;
  public string FileName;
  public byte[] ZipData;
  public MstContent Content;
  public static readonly DownloadData EOD = 
    new DownloadData(null, null, null, null); 

  public DownloadData(MstContent content, string subDirName, string fileName, byte[] zipData)
  {
    Content = content;
    SubDirName = subDirName;
    FileName = fileName;
    ZipData = zipData;
  }
}
