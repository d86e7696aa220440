// Stand-in for the Steamworks.NET CallResult<T>: binds the handle of an asynchronous call to a
// handler, which runs inside SteamAPI.RunCallbacks once that call's result is ready.
namespace Steamworks
{
    internal interface ICallResult
    {
        void Deliver(object result, bool bIOFailure);
    }

    public sealed class CallResult<T> : ICallResult
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate m_Func;
        private SteamAPICall_t m_hAPICall;

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        public CallResult(APIDispatchDelegate func = null)
        {
            m_Func = func;
        }

        /// <summary>
        /// Waits for hAPICall instead of any earlier call. A null func keeps the current handler.
        /// </summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
                m_Func = func;
            Cancel();
            m_hAPICall = hAPICall;
            if (hAPICall.m_SteamAPICall != 0)
                SteamStandIn.Register(hAPICall.m_SteamAPICall, this);
        }

        public void Cancel()
        {
            if (m_hAPICall.m_SteamAPICall != 0)
                SteamStandIn.Unregister(m_hAPICall.m_SteamAPICall, this);
            m_hAPICall = new SteamAPICall_t(0);
        }

        void ICallResult.Deliver(object result, bool bIOFailure)
        {
            // Cleared first, so the handler may Set this CallResult again.
            m_hAPICall = new SteamAPICall_t(0);
            if (m_Func != null)
                m_Func((T)result, bIOFailure);
        }
    }
}
