<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="login_admin.aspx.cs" Inherits="Aspx.login_admin" %>
<!DOCTYPE html>
<html dir="rtl" lang="ar">
<head>
    <meta charset="utf-8" />
    <title>دخول المدير</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>دخول المدير</h1>
        <p id="login_error" runat="server" visible="false"></p>
        <p>البريد الالكتروني: <asp:TextBox ID="login_username" runat="server" /></p>
        <p>كلمة السر: <asp:TextBox ID="login_password" runat="server" TextMode="Password" /></p>
        <asp:Button ID="login" runat="server" Text="دخول" OnClick="login_Click" />
    </form>
</body>
</html>
