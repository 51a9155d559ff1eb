/*
 * Checks that the XML entity string extensions round-trip and pass null through unchanged.
 */
using GarsaRex.Xml;
using Xunit;

namespace GarsaRex.Tests {
   public class XmlEntityExtensionsTests {
      [Fact]
      public void EncodesTheAmpersandFirstAndDecodesItLast () {
         // The literal "&lt;" becomes "&amp;lt;" because the ampersand is encoded before the other
         // characters.
         Assert.Equal ( "&amp;lt;&lt;&gt;&apos;&quot;", "&lt;<>'\"".EncodeXmlEntities () );
         Assert.Equal ( "&lt;<>'\"", "&amp;lt;&lt;&gt;&apos;&quot;".DecodeXmlEntities () );
         Assert.Null ( ( (string) null ).EncodeXmlEntities () );
         Assert.Null ( ( (string) null ).DecodeXmlEntities () );
      }
   }
}
