/*
 * Tests the Open Graph Meta control by running a real Page through ProcessRequest and checking the
 * HTML it writes. Run builds the control tree, adds one Meta per "property=content" string and
 * returns the output. The facts check escaping, the "og:" prefix and the prefix declarations on
 * html and head. The theory checks that each broken tag set fails with a given inner exception
 * type and message.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using GarsaRex.Web.OpenGraph;
using Xunit;

namespace GarsaRex.Tests {
   public class MetaTests {
      /// <summary>
      /// Runs a page as ASP.NET does, its &lt;head&gt; holding one Meta per "property=content" pair, and returns the HTML written.
      /// </summary>
      static string Run ( bool serverHtml, params string [] tags ) {
         var page = new Page ();
         var head = new HtmlHead ();
         // When serverHtml is false, the head sits directly under the page, and the runat="server"
         // case in the theory expects that to fail.
         if ( serverHtml ) {
            var html = new HtmlGenericControl ( "html" );
            page.Controls.Add ( html );
            html.Controls.Add ( head );
         }
         else
            page.Controls.Add ( head );
         foreach ( string tag in tags ) {
            var pair = tag.Split ( new [] { '=' }, 2 );
            // A tag without '=', such as "image", gives a null Content, which the theory expects
            // to fail with an ArgumentNullException naming content.
            head.Controls.Add ( new Meta { Property = pair [ 0 ], Content = pair.Length > 1 ? pair [ 1 ] : null } );
         }
         var writer = new StringWriter ();
         // Output goes to the StringWriter through the HttpResponse, and any failure during the
         // page lifecycle reaches the tests wrapped in an HttpUnhandledException.
         page.ProcessRequest ( new HttpContext ( new HttpRequest ( "Default.aspx", "http://localhost/Default.aspx", "" ), new HttpResponse ( writer ) ) );
         return writer.ToString ();
      }

      [Fact]
      public void RendersEachTagWithItsContentEscaped () {
         string html = Run ( true, "title=Tom & \"Jerry\" <1>", "type=website", "image=http://localhost/a.png", "url=http://localhost/?a=1&b=2" );
         Assert.Contains ( "<meta property=\"og:title\" content=\"Tom &amp; &quot;Jerry&quot; &lt;1&gt;\" />", html );
         Assert.Contains ( "<meta property=\"og:type\" content=\"website\" />", html );
         Assert.Contains ( "<meta property=\"og:image\" content=\"http://localhost/a.png\" />", html );
         Assert.Contains ( "<meta property=\"og:url\" content=\"http://localhost/?a=1&amp;b=2\" />", html );
      }

      [Fact]
      public void RendersTheTypesOwnPropertiesUnderTheirNamespace () {
         // "video:url" is expected with "og:" in front, while "video:director" is expected to keep
         // its own namespace.
         string html = Run ( true, "title=t", "type=video.movie", "image=i", "url=u", "video:url=v", "video:director=d" );
         Assert.Contains ( "<meta property=\"og:video:url\" content=\"v\" />", html );
         Assert.Contains ( "<meta property=\"video:director\" content=\"d\" />", html );
      }

      [Theory]
      [InlineData ( "video.movie", "video" )]
      [InlineData ( "website", "website" )]
      public void DeclaresTheNamespaces ( string type, string prefix ) {
         string html = Run ( true, "title=t", "type=" + type, "image=i", "url=u" );
         Assert.Contains ( "<html prefix=\"og: http://ogp.me/ns#\">", html );
         // The head prefix is the part of the type before any dot, so "video.movie" gives "video"
         // and "website" stays "website".
         Assert.Contains ( "<head prefix=\"" + prefix + ": http://ogp.me/ns/" + prefix + "#\">", html );
      }

      [Theory]
      [InlineData ( true, new [] { "title=t", "type=movie", "image=i", "url=u" }, typeof ( ArgumentException ), "The OpenGraph type 'movie' is invalid." )]
      [InlineData ( true, new [] { "title=t", "type=website", "image=i" }, typeof ( ArgumentException ), "An Open Graph 'url' property is not present." )]
      [InlineData ( true, new [] { "title=t", "type=website", "image=i", "url=u", "video:actor=a" }, typeof ( ArgumentOutOfRangeException ), "'video:actor' is not a valid property for the 'website' type." )]
      [InlineData ( true, new [] { "title=t", "image=i", "url=u" }, typeof ( ArgumentException ), "An Open Graph 'type' property is not present." )]
      [InlineData ( true, new [] { "title=t", "title=t2", "type=website", "image=i", "url=u" }, typeof ( InvalidOperationException ), "more than one" )]
      [InlineData ( false, new [] { "title=t", "type=website", "image=i", "url=u" }, typeof ( InvalidOperationException ), "add the runat=\"server\" attribute to the root <html> element." )]
      [InlineData ( true, new [] { "title=t", "type=website", "image", "url=u" }, typeof ( ArgumentNullException ), "content" )]
      public void RefusesAPageThatBreaksTheRules ( bool serverHtml, string [] tags, Type exception, string message ) {
         // Assert.Throws needs exactly HttpUnhandledException, so the real cause is read from
         // InnerException.
         var thrown = Assert.Throws <HttpUnhandledException> ( () => Run ( serverHtml, tags ) ).InnerException;
         Assert.IsType ( exception, thrown );
         Assert.Contains ( message, thrown.Message );
      }
   }
}
