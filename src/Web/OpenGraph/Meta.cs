using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using GarsaRex.Xml;

namespace GarsaRex.Web.OpenGraph {
	/// <summary>
	/// <see cref="Control"/> that represents an Open Graph &lt;meta&gt; tag.
	/// </summary>
	[ToolboxData ("<{0}:Meta property=\"\" content=\"\" runat=\"server\"/>")]
	public class Meta : Control {
		/// <summary>
		/// Open Graph <see cref="Meta.Property"/> names available per Open Graph 'type'; the '_mandatroy' and '_optional' keys hold the names shared by all types.
		/// </summary>
		public static readonly Dictionary <string, string []> Types = new Dictionary <string, string []> () {
				{ "_mandatroy", new [] { "title", "type", "image", "url" } },
				{ "_optional", new [] { "audio", "audio:url", "audio:secure_url", "audio:type", "description", "determiner", "locale", "locale:alternate", "site_name", "video", "video:url", "video:secure_url", "video:type", "video:width", "video:height", "image:url", "image:secure_url", "image:type", "image:width", "image:height" } },
				{ "website", new string [ 0 ] },
				{ "music.song", new [] { "music:duration", "music:album", "music:album:disc", "music:album:track", "music:musician" } },
				{ "music.album", new [] { "music:song", "music:song:disc", "music:song:track", "music:musician", "music:release_date" } },
				{ "music.playlist", new [] { "music:song", "music:song:disc", "music:song:track", "music:musician", "music:release_date" } },
				{ "music.radio_station", new [] { "music:creator" } },
				{ "video.movie", new [] { "video:actor", "video:actor:role", "video:director", "video:writer", "video:duration", "video:release_date", "video:tag" } },
				{ "video.episode", new [] { "video:actor", "video:actor:role", "video:director", "video:writer", "video:duration", "video:release_date", "video:tag", "video:series" } },
				{ "video.tv_show", new [] { "video:actor", "video:actor:role", "video:director", "video:writer", "video:duration", "video:release_date", "video:tag" } },
				{ "video.other", new [] { "video:actor", "video:actor:role", "video:director", "video:writer", "video:duration", "video:release_date", "video:tag" } },
				{ "article", new [] { "article:published_time", "article:modified_time", "article:expiration_time", "article:author", "article:section", "article:tag" } },
				{ "book", new [] { "book:author", "book:isbn", "book:release_date", "book:tag" } },
				{ "profile", new [] { "profile:first_name", "profile:last_name", "profile:username", "profile:gender" } }
			};
      /// <summary>
      /// These keys must match the dictionary keys exactly, including the "_mandatroy" spelling.
      /// </summary>
      const string Optional = "_optional";
      const string Mandatory = "_mandatroy";


      /// <summary>
      /// Adds the Open Graph namespace prefixes and validates the Open Graph properties declared beside this instance.
      /// </summary>
      protected override void OnLoad (EventArgs e) {
         base.OnLoad (e);

         // The root <html> element is found only if it is a server control; otherwise it is not in
         // the control tree.
         var html = FindHtml ( Page );
         if ( html == null )
            throw new InvalidOperationException ( "In order to use the " + this.GetType ().FullName + " control, add the runat=\"server\" attribute to the root <html> element." );

         html.Attributes.Add ( "prefix", "og: http://ogp.me/ns#" );
         string type = null;
         // Only the instance that declares "type" checks the sibling tags against that type.
         if ( Property == "type" ) {
            type = Content;
            // Takes the text before the first dot, or the whole value if there is no dot.
            // "music.song" gives "music" and "website" gives "website".
            var prefix = Regex.Match ( Content, @"^(.+?)(?:\.|$)" ).Groups [ 1 ].Value;
            var uri = string.Format ( "{0}: http://ogp.me/ns/{0}#", prefix );
            // The type namespace goes on the <head> element, while the "og" prefix goes on <html>.
            Page.Header.Attributes.Add ( "prefix", uri );
            // Content that is not a dictionary key is rejected. This includes "_mandatroy" and
            // "_optional", which are not real types.
            if ( !Types.ContainsKey ( type ) )
               throw new ArgumentException ( "The OpenGraph type '" + type + "' is invalid." );
            foreach ( string mandatoryProperty in Types [ Mandatory ]) {
               if ( this.FindMeta ( mandatoryProperty ) == null )
                  throw new ArgumentException ( "An Open Graph '" + mandatoryProperty + "' property is not present." );
            }
            // The allowed names are the shared mandatory names, the shared optional names, and the
            // names for this type. For "website" that is only the shared lists, because its own
            // list is empty.
            IEnumerable <string> available = Types [ Mandatory ].Concat ( Types [ Optional ]).Concat ( Types [ type ]);
            // Only direct siblings under the same parent are checked. Controls other than Meta are
            // ignored.
            foreach ( Control control in this.Parent.Controls ) {
               Meta prop = control as Meta;
               if ( prop != null && !available.Contains ( prop.Property ) )
                  throw new ArgumentOutOfRangeException ( prop.Property, string.Format ( "'{0}' is not a valid property for the '{1}' type.", prop.Property, type ) );
            }
         }
         // Every other instance only requires that a sibling declaring "type" exists.
         if ( type == null) {
            Meta otype = this.FindMeta ( "type" );
            if ( otype == null )
               throw new ArgumentException ( "An Open Graph 'type' property is not present." );
         }
      }

      /// <summary>
      /// Locates a &lt;meta&gt; tag by its Open Graph property.
      /// </summary>
      private Meta FindMeta ( string property ) {
         // SingleOrDefault throws if two sibling tags declare the same property. The mandatory and
         // "type" lookups therefore also reject duplicates.
         return this.Parent.Controls.OfType <Meta> ().Where ( meta => meta.Property == property ).SingleOrDefault ();
      }

      /// <summary>
      /// Locates the &lt;html&gt; tag among the descendants of a control.
      /// </summary>
      private static HtmlControl FindHtml ( Control control ) {
         // Searches depth-first in child order and returns the first "html" match.
         foreach ( Control child in control.Controls ) {
            var html = child as HtmlControl;
            if ( html != null && html.TagName == "html" )
               return html;
            html = FindHtml ( child );
            if ( html != null )
               return html;
         }
         return null;
      }

      /// <summary>
      /// Gets or sets the Open Graph property name for the instance.
      /// </summary>
      public string Property {
         get;
         set;
      }

      /// <summary>
      /// Gets or sets the content for the instance.
      /// </summary>
      public string Content {
         get;
         set;
      }


      /// <summary>
      /// Overridden to render the instance.
      /// </summary>
      /// <param name="writer">The output stream that renders on the client.</param>
      public override void RenderControl ( HtmlTextWriter writer ) {
         // Both values must be set before rendering. A missing attribute throws at render time,
         // not during load.
         if ( Property == null )
            throw new ArgumentNullException ( "property" );
         if ( Content == null )
            throw new ArgumentNullException ( "content" );
         // Only the content is escaped. The shared names get "og:" in front; a name of the type's own
         // list already carries its namespace prefix, such as "video:director".
         string content = Content.EncodeXmlEntities ();
         writer.WriteBeginTag ( "meta" );
         writer.WriteAttribute ( "property", Types [ Mandatory ].Concat ( Types [ Optional ]).Contains ( this.Property ) ? "og:" + this.Property : this.Property );
         writer.WriteAttribute ( "content", content );
         writer.Write ( " />" );
      }
   }
}
