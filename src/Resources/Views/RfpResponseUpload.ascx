<%@ Register TagPrefix="sf" Namespace="Telerik.Sitefinity.Web.UI" Assembly="Telerik.Sitefinity" %>
<sf:Message ID="message" runat="server" />
<label>Name <asp:TextBox ID="Name" runat="server" /></label>
<label>E-mail <asp:TextBox ID="Email" runat="server" /></label>
<label>Organization <asp:TextBox ID="Organization" runat="server" /></label>
<label>Comments <asp:TextBox ID="Comments" TextMode="MultiLine" runat="server" /></label>
<label>RFP response <asp:FileUpload ID="Rfp" runat="server" /></label>
<asp:Button ID="SubmitButton" Text="Submit" runat="server" />
