/*
 * Two proxy directions; Options defaults to DotNetToJava unless given j2n.
 */
namespace com.renrador.solmeno
{
	public enum ProxyDirectionType
	{
		JavaToDotNet, DotNetToJava
	}
}
