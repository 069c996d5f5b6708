<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="add_bill.aspx.cs" Inherits="Aspx.add_bill" %>
<!DOCTYPE html>
<html dir="rtl" lang="ar">
<head>
    <meta charset="utf-8" />
    <title>تعديل الفاتورة</title>
</head>
<body>
    <form runat="server">
        <asp:Button ID="logout" runat="server" Text="تسجيل الخروج" OnClick="logout_Click" />
        <h1 id="fullname_heading" runat="server"></h1>
        <p>المبلغ: <asp:TextBox ID="amount_text" runat="server" /></p>
        <asp:Button ID="save" runat="server" Text="حفظ" OnClick="save_Click" />
    </form>
</body>
</html>
