<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="login.aspx.cs" Inherits="Aspx.login" %>
<!DOCTYPE html>
<html dir="rtl" lang="ar">
<head>
    <meta charset="utf-8" />
    <title>تسجيل الدخول</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>تسجيل الدخول</h1>
        <p id="login_error" runat="server" visible="false"></p>
        <p>البريد الالكتروني: <asp:TextBox ID="login_email" runat="server" /></p>
        <p>كلمة السر: <asp:TextBox ID="login_password" runat="server" TextMode="Password" /></p>
        <asp:Button ID="login_button" runat="server" Text="دخول" OnClick="login_button_Click" />

        <h1>حساب جديد</h1>
        <p id="register_error" runat="server" visible="false"></p>
        <p>اللقب:
            <asp:DropDownList ID="register_nickname" runat="server">
                <asp:ListItem>السيد</asp:ListItem>
                <asp:ListItem>السيدة</asp:ListItem>
            </asp:DropDownList>
        </p>
        <p>الاسم الأول: <asp:TextBox ID="register_firstname" runat="server" /></p>
        <p>اسم العائلة: <asp:TextBox ID="register_lastname" runat="server" /></p>
        <p>رقم الموبايل: <asp:TextBox ID="register_phone" runat="server" /></p>
        <p>البريد الالكتروني: <asp:TextBox ID="register_email" runat="server" /></p>
        <p>اسم المستخدم: <asp:TextBox ID="register_username" runat="server" /></p>
        <p>كلمة السر: <asp:TextBox ID="register_password" runat="server" TextMode="Password" /></p>
        <p>تأكيد كلمة السر: <asp:TextBox ID="register_confirm_password" runat="server" TextMode="Password" /></p>
        <p>المدينة:
            <asp:DropDownList ID="register_city" runat="server">
                <asp:ListItem>دمشق</asp:ListItem>
                <asp:ListItem>حلب</asp:ListItem>
                <asp:ListItem>حمص</asp:ListItem>
            </asp:DropDownList>
        </p>
        <p>العنوان: <asp:TextBox ID="register_address" runat="server" /></p>
        <p>الجنس:
            <asp:DropDownList ID="register_gender" runat="server">
                <asp:ListItem>ذكر</asp:ListItem>
                <asp:ListItem>أنثى</asp:ListItem>
            </asp:DropDownList>
        </p>
        <p>تاريخ الميلاد: <asp:TextBox ID="register_birth_date" runat="server" /></p>
        <p>العمل:
            <asp:DropDownList ID="register_job" runat="server">
                <asp:ListItem>موظف</asp:ListItem>
                <asp:ListItem>طالب</asp:ListItem>
                <asp:ListItem>أعمال حرة</asp:ListItem>
            </asp:DropDownList>
        </p>
        <p><asp:CheckBox ID="register_terms" runat="server" Text="أوافق على الشروط والأحكام" /></p>
        <asp:Button ID="register" runat="server" Text="تسجيل" OnClick="register_Click" />
    </form>
</body>
</html>
