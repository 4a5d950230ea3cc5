<%--
    Example page that plays the CMS host's admin: builds the settings form for ModuleSettings from its
    [GuiPlugIn] and [PlugInProperty] attributes and saves the entered values through PlugInSettings.
--%>
<%@ Page Language="C#" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="System.Reflection" %>
<%@ Import Namespace="Dorvatix.Mobile.MobileChannel.Util" %>
<%@ Import Namespace="EPiServer.PlugIn" %>
<script runat="server">
    private readonly Dictionary<PropertyInfo, Control> _editors = new Dictionary<PropertyInfo, Control>();

    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        Heading.Text = typeof(ModuleSettings).GetCustomAttribute<GuiPlugInAttribute>().DisplayName;
        foreach (var property in typeof(ModuleSettings).GetProperties())
        {
            var attribute = property.GetCustomAttribute<PlugInPropertyAttribute>();
            if (attribute == null)
                continue;

            var editor = (Control)Activator.CreateInstance(attribute.AdminControl);
            editor.ID = property.Name;
            var valueProperty = editor.GetType().GetProperty(attribute.AdminControlValue);
            valueProperty.SetValue(editor, Convert.ChangeType(property.GetValue(ModuleSettings.Instance), valueProperty.PropertyType));
            Fields.Controls.Add(new Label { Text = attribute.Description + " " });
            Fields.Controls.Add(editor);
            _editors.Add(property, editor);
        }
    }

    protected void Save_Click(object sender, EventArgs e)
    {
        var values = new Dictionary<string, object>();
        foreach (var editor in _editors)
        {
            var attribute = editor.Key.GetCustomAttribute<PlugInPropertyAttribute>();
            var value = editor.Value.GetType().GetProperty(attribute.AdminControlValue).GetValue(editor.Value);
            try
            {
                values[editor.Key.Name] = Convert.ChangeType(value, editor.Key.PropertyType);
            }
            catch (Exception exception) when (exception is FormatException || exception is OverflowException)
            {
                Message.Text = string.Format("Not saved: {0} \"{1}\" is not a valid {2}.", attribute.Description, value, editor.Key.PropertyType.Name);
                return;
            }
        }

        PlugInSettings.Save(typeof(ModuleSettings), values);
        Message.Text = "Saved.";
    }
</script>
<html>
<body>
    <form runat="server">
        <h1><asp:Literal ID="Heading" runat="server" Mode="Encode" /></h1>
        <p><asp:PlaceHolder ID="Fields" runat="server" /></p>
        <asp:Button ID="Save" runat="server" Text="Save" OnClick="Save_Click" />
        <p><asp:Literal ID="Message" runat="server" Mode="Encode" /></p>
    </form>
</body>
</html>
