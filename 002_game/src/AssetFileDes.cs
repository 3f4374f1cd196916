/// <summary>
/// Holds an asset file's name, md5 and length; only the name is fixed after construction.
/// </summary>
public class AssetFileDes
{
	public string fileName
	{
		get;
		private set;
	}

	public string md5
	{
		get;
		set;
	}

	public int length
	{
		get;
		set;
	}

	public AssetFileDes(string fileName, string md5, int length)
	{
		this.fileName = fileName;
		this.md5 = md5;
		this.length = length;
	}
}
