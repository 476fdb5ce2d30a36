/*
 * Builds the JSON request body for user-group and QR-ticket calls, chosen by the Operation string.
 */
using System.Web;

namespace WeiXinAPI
{
    public class UserGroupMessage : Message
    {
        public override string GetJson()
        {
            string jsonTemplate = string.Empty;
            // Operation must match one of the case strings exactly. "delete" and any unmatched
            // value return an empty string.
            switch (Operation)
            {
                //分组管理接口
                case "insert":
                    // The group name is JavaScript-encoded, so a quote in it cannot end the JSON
                    // string early.
                    jsonTemplate = " {\"group\":{\"name\":\"" + HttpUtility.JavaScriptStringEncode(GroupName) + "\"}}";
                    break;
                case "update":
                    // GroupID is inserted as an unquoted JSON number; OpenId in the cases below is
                    // inserted without encoding.
                    jsonTemplate = " {\"group\":{\"id\":" + GroupID + ",\"name\":\"" + HttpUtility.JavaScriptStringEncode(GroupName) + "\"}}";
                    break;
                case "delete":
                    break;
                //移动用户分组
                case "getgroupid":
                    jsonTemplate = "{\"openid\":\"" + OpenId + "\"}";
                    break;
                case "moveusergroup":
                    jsonTemplate = "{\"openid\":\"" + OpenId + "\",\"to_groupid\":" + GroupID + "}";
                    break;
                case "getticket":
                    //永久二维码获取ticket
                   jsonTemplate = "{\"action_name\":\"QR_LIMIT_SCENE\",\"action_info\":{\"scene\":{\"scene_id\":" + scene_id + "}}}";
                    break;

            }

            return jsonTemplate;
        }

        public override string SendJson()
        {
            return base.SendJson();
        }
    }
}
