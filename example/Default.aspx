<%--
    Example page that plays the CMS host: asks the mobile display channel on each request, shows the
    channel and its preview resolution when it applies, and places the PreferredContent link.
--%>
<%@ Page Language="C#" %>
<%@ Import Namespace="System.Linq" %>
<%@ Import Namespace="Dorvatix.Mobile.MobileChannel.Channels" %>
<%@ Import Namespace="EPiServer.Web" %>
<%@ Register TagPrefix="dorvatix" Namespace="Dorvatix.Mobile.MobileChannel.WebControls" Assembly="Dorvatix.Mobile.MobileChannel" %>
<script runat="server">
    protected string Status = "Full site";

    protected void Page_Load(object sender, EventArgs e)
    {
        var channel = new DorvatixMobileChannel();
        if (!channel.IsActive(new HttpContextWrapper(Context)))
            return;

        // As the host does, the preview resolution is the one in the plug-in whose Id matches.
        var resolution = channel.GetType().Assembly.GetTypes()
            .Where(type => typeof(IDisplayResolution).IsAssignableFrom(type))
            .Select(type => (IDisplayResolution)Activator.CreateInstance(type))
            .First(candidate => candidate.Id == channel.ResolutionId);
        Status = string.Format("Channel {0} ({1}), preview {2}: {3}x{4}",
            channel.ChannelName, channel.DisplayName, resolution.Name, resolution.Width, resolution.Height);
    }
</script>
<html>
<body>
    <p><%: Status %></p>
    <dorvatix:PreferredContent runat="server" />
</body>
</html>
