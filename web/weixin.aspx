<%@ Page Language="C#" %>
<%@ Import Namespace="WeiXinAPI" %>
<script runat="server">
    // 公众号的回调地址（WeiXinAPI 的示例）：微信用带签名的 GET 验证这个地址，再把用户发来的每条消息以 XML POST 过来。
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.HttpMethod == "POST")
        {
            string xml = new System.IO.StreamReader(Request.InputStream, System.Text.Encoding.UTF8).ReadToEnd();
            Message received = WeiXinCommon.GetRequestMessage(xml);
            if (received != null)
            {
                // 回复一条文本消息，说出收到了什么
                Message reply = new Message();
                reply.MsgType = MessageType.Text;
                reply.FromUserName = received.FromUserName;
                reply.ToUserName = received.ToUserName;
                reply.Content = "收到" + received.MsgType + (string.IsNullOrEmpty(received.Event) ? "" : " " + received.Event)
                    + (string.IsNullOrEmpty(received.Content) ? "" : "：" + received.Content);
                Response.ContentType = "text/xml";
                WeiXinCommon.SendReplyMessage(reply);
            }
        }
        else if (!string.IsNullOrEmpty(Request["signature"]))
        {
            if (WeiXinCommon.VerifySignature(System.Configuration.ConfigurationManager.AppSettings["WeiXinToken"]))
            {
                WeiXinCommon.EchoPass();
            }
        }
        Response.End();
    }
</script>
