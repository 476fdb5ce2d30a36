/*
 * Direction flag; the parsed message classes shown all set Send.
 */
using System.Web;

namespace WeiXinAPI
{
    public enum MessageDirection
    {
        Send = 0,
        Reply = 1
    }

}
