using System.Security.Cryptography;
using TORREBEX.WPF.Controls;
using Xunit;

namespace TORREBEX.Tests.Wpf
{
    public class SecureTextEncodingTests
    {
        [Fact]
        public void Encoded_text_decodes_back_in_the_same_process()
        {
            ISecureTextBoxEncoder encoder = new DesSecureTextBoxEncoder();

            string encoded = encoder.Encode("密码Pa55");

            Assert.NotEqual("密码Pa55", encoded);
            // Decoding takes no key argument, so the round trip is only checked within one
            // process.
            Assert.Equal("密码Pa55", RandomDESCryptoService.Decode(encoded));
        }

        [Fact]
        public void Each_encoding_uses_a_new_IV_and_bad_input_is_refused()
        {
            string first = RandomDESCryptoService.Encode("abc");
            string second = RandomDESCryptoService.Encode("abc");

            // A fresh random IV makes two encodings of the same text differ, yet each still
            // decodes.
            Assert.NotEqual(first, second);
            Assert.Equal("abc", RandomDESCryptoService.Decode(second));
            // Empty input decodes to null rather than throwing.
            Assert.Null(RandomDESCryptoService.Decode(""));
            // Shorter than the 16-byte IV that leads every encoding.
            Assert.Throws<CryptographicException>(() => RandomDESCryptoService.Decode("AAAA"));
        }
    }
}
