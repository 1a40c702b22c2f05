using System;

namespace CytaVan.Talk.RemoteService.InterdomainDatagram
{
    /// <summary>
    /// Answer to ITalkingService.QueryTalker: a talker, or why there is none.
    /// </summary>
    [Serializable]
    public sealed class QueryTalkerResult
    {
        public enum Code
        {
            Succeeded,
            /// <summary>
            /// The host failed while preparing the talker.
            /// </summary>
            UnExpected,
            /// <summary>
            /// The cast does not exist or has no licence.
            /// </summary>
            CastNotFound,
            /// <summary>
            /// Other clients use the service; UsingClients holds their process ids.
            /// </summary>
            LimitIsOver,
        }

        public Code Result { get; private set; }

        public ITalker Talker { get; private set; }

        public string[] UsingClients { get; private set; }

        public QueryTalkerResult(ITalker talker)
        {
            Result = Code.Succeeded;
            Talker = talker;
        }

        private QueryTalkerResult(Code result, string[] usingClients)
        {
            Result = result;
            UsingClients = usingClients;
        }

        public static explicit operator QueryTalkerResult(Code result)
        {
            return new QueryTalkerResult(result, null);
        }

        public static explicit operator QueryTalkerResult(string[] usingClients)
        {
            return new QueryTalkerResult(Code.LimitIsOver, usingClients);
        }
    }
}
