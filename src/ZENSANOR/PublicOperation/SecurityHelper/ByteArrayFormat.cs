namespace ZENSANOR.PublicOperation.SecurityHelper
{
	/// <summary>字节数组格式</summary>
	public enum ByteArrayFormat
	{
		/// <summary>Base64编码</summary>
		Base64,

		/// <summary>十六进制</summary>
		十六进制
	}
}
