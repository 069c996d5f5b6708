<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="bill.aspx.cs" Inherits="Aspx.bill" %>
<!DOCTYPE html>
<html dir="rtl" lang="ar">
<head>
    <meta charset="utf-8" />
    <title>الفاتورة</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="logout" runat="server" Text="تسجيل الخروج" OnClick="logout_Click" />
        <h1>الاستعلام عن الفاتورة</h1>
        <p>رقم الهاتف: <asp:TextBox ID="phone" runat="server" /></p>
        <asp:Button ID="getAmount" runat="server" Text="استعلام" OnClick="getAmount_Click" />
        <p id="amount_error" runat="server" visible="false"></p>
        <h2 id="amount_text" runat="server"></h2>
    </form>
</body>
</html>
