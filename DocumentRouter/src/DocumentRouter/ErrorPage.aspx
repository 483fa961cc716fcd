<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ErrorPage.aspx.cs" Inherits="DocumentRouter.ErrorPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>DocumentRouter - Fout</title>
    <link rel="stylesheet" type="text/css" href="../Data/DocumentRouter.css" />
</head>
<body>
    <form id="Form1" runat="server">
    </form>
</body>
</html>
