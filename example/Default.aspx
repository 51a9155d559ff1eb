<%@ Page Language="C#" %>
<%@ Register TagPrefix="og" Namespace="GarsaRex.Web.OpenGraph" Assembly="GarsaRex" %>
<!DOCTYPE html>
<html runat="server">
<head runat="server">
   <og:Meta property="title" content="Tom & Jerry's <Movie>" runat="server" />
   <og:Meta property="type" content="video.movie" runat="server" />
   <og:Meta property="image" content="http://127.0.0.1:8080/poster.png" runat="server" />
   <og:Meta property="url" content="http://127.0.0.1:8080/Default.aspx" runat="server" />
   <og:Meta property="video:director" content="Hanna & Barbera" runat="server" />
</head>
<body>
   <p>This page's &lt;head&gt; holds its Open Graph tags.</p>
</body>
</html>
