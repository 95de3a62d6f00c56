/*
 * Adapts ISecureTextBoxEncoder to RandomDESCryptoService, returning its Encode output unchanged.
 */
namespace TORREBEX.WPF.Controls
{
	public class DesSecureTextBoxEncoder : ISecureTextBoxEncoder
	{
		public string Encode(string text)
		{
			return RandomDESCryptoService.Encode(text);
		}
	}
}
