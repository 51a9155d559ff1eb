using System;

namespace GarsaRex.Xml
{
   /// <summary>
   /// Provides helper extensions for XML entities.
   /// </summary>
   public static class XmlEntityExtensions {
      /// <summary>
      /// Encodes all XML entities.
      /// </summary>
      public static string EncodeXmlEntities(this string value) {
         // Null passes through unchanged, so callers must check for null themselves.
         if (value == null)
            return null;
         // The ampersand is replaced first so that the '&' in the entities added after it is not
         // encoded again. For example, "<" becomes "&lt;" and not "&amp;lt;".
         return value.Replace ("&", "&amp;").Replace ("<", "&lt;").Replace (">", "&gt;").Replace ("'", "&apos;").Replace ("\"", "&quot;");
      }

      /// <summary>
      /// Decodes all XML entities.
      /// </summary>
      public static string DecodeXmlEntities (this string value) {
         if (value == null)
            return null;
         // The ampersand is restored last, so "&amp;lt;" decodes to "&lt;" and not on to "<".
         return value.Replace ("&lt;", "<").Replace ("&gt;", ">").Replace ("&apos;", "'").Replace ("&quot;", "\"").Replace ("&amp;", "&");
      }
  }
}
