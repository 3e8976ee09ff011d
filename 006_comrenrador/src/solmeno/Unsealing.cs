/*
 * Three unsealing choices: always unseal, never unseal, or prompt.
 */
namespace com.renrador.solmeno
{
	public enum Unsealing
	{
		AlwaysUnseal, NeverUnseal, Prompt
	}
}
