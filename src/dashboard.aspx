<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="dashboard.aspx.cs" Inherits="Aspx.dashboard" %>
<!DOCTYPE html>
<html dir="rtl" lang="ar">
<head>
    <meta charset="utf-8" />
    <title>لوحة التحكم</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="logout" runat="server" Text="تسجيل الخروج" OnClick="logout_Click" />
        <h1>الزبائن</h1>
        <table>
            <tr><th>الاسم</th><th>المبلغ</th><th></th></tr>
            <asp:Repeater ID="users_repeater" runat="server">
                <ItemTemplate>
                    <tr><td><%# Eval("_fullname") %></td><td><%# Eval("_amount") %></td><td><a href="add_bill.aspx?id=<%# Eval("_id") %>">تعديل الفاتورة</a></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
    </form>
</body>
</html>
