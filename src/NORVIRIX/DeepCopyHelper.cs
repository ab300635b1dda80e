/*
 * Clones an object graph by round-tripping it through BinaryFormatter in a memory stream.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace NORVIRIX
{
	/// <summary>
	/// クラスを丸々クローンする。
	/// </summary>
	public static class DeepCopyHelper
	{
		public static T DeepCopy<T>( T target )
		{
			T result;
			BinaryFormatter b = new BinaryFormatter();
			MemoryStream memoryStream = new MemoryStream();
			
			try
			{
				// Throws for any non-serializable object in the graph; the finally block still
				// closes the stream.
				b.Serialize( memoryStream, target );
				memoryStream.Position = 0;
				result = (T)b.Deserialize( memoryStream );
			}
			finally
			{
				memoryStream.Close();
			}
			
			return result;
		}
	}
}
