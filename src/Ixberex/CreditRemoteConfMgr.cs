/*
 * Creates the remote-config handlers and starts each one with the same channel id. Also builds the
 * signed GET request that handlers use to fetch their key. Init must run before any handler
 * property is read, because each property is null until then; calling Init again replaces every
 * handler. Six handlers are reachable through properties, while the activity and invitation
 * handlers are only created and started here.
 */
using System.Collections.Generic;
using Proyecto26;

namespace Ixberex
{
    /// <summary>
    /// Remote config: GET {CreditHttpConfig.remoteConfUrl}/remoteconf?app={remoteConfAppName}&amp;key={key}&amp;channel={channel},
    /// signed like the credit requests; each CreditRC*Handler fetches and parses its own key.
    /// </summary>
    public class CreditRemoteConfMgr : TSingleton<CreditRemoteConfMgr>
    {
        private const string PATH = "/remoteconf";

        public CreditRCCoinDampHandler coinDampHandler { get; private set; }
        public CreditRCCommonParamHandler commonParamHandler { get; private set; }
        public CreditRCCtrUpHandler coinCtrHandler { get; private set; }
        public CreditRCAdCDHandler adCDHandler { get; private set; }
        public CreditRCRankingParamHandler rankingParamHandler { get; private set; }
        public CreditRCWithdrawHandler withdrawHandler { get; private set; }

        public void Init(string channelId)
        {
            coinDampHandler = new CreditRCCoinDampHandler();
            commonParamHandler = new CreditRCCommonParamHandler();
            // These two handlers get their remote-config key here, as a constructor argument.
            coinCtrHandler = new CreditRCCtrUpHandler("ctrup_frequency");
            adCDHandler = new CreditRCAdCDHandler("fullad_cd");
            rankingParamHandler = new CreditRCRankingParamHandler();
            withdrawHandler = new CreditRCWithdrawHandler();
            CreditRCHandler[] handlers = { coinDampHandler, commonParamHandler, coinCtrHandler, adCDHandler, rankingParamHandler,
                withdrawHandler, new CreditRCActivityHandler(), new CreditRCInvitationHandler() };
            // Handlers are started in array order, so the first six are already stored in their
            // properties when their Init runs.
            foreach (CreditRCHandler handler in handlers)
            {
                handler.Init(channelId);
            }
        }

        public RequestHelper GetRequestHelper_Get(string key, string channelId)
        {
            // A new helper is built on every call, so a caller can add callbacks or change it
            // without affecting other requests. RestClient appends Params to the Uri as the query
            // string.
            return new RequestHelper
            {
                Uri = CreditHttpConfig.remoteConfUrl + PATH,
                Method = "GET",
                Params = new Dictionary<string, string> { { "app", CreditHttpConfig.remoteConfAppName }, { "key", key }, { "channel", channelId } },
                Headers = CreditHttpHandler.SignHeaders("")
            };
        }
    }
}
