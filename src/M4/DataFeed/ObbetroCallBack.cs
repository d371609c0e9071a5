using System;

namespace M4.DataFeed
{
    /// <summary>
    /// this class is used by obbetro callback delegate class
    /// </summary>
    internal class ObbetroCallBack
    {

        /// <summary>
        /// Static instance of the obbetro callback delegate
        /// </summary>
        private static ObbetroCallBack _instance;

        /// <summary>
        /// Initialize and return an instace of ObbetroCallBack
        /// </summary>
        /// <returns></returns>
        public static ObbetroCallBack Instance()
        {
            // Created lazily on first call and reused afterwards. There is no locking, so two
            // threads making the first call at once could each create an instance, and one of them
            // would hold subscribers the other never raises.
            return _instance ?? (_instance = new ObbetroCallBack());
        }

        /// <summary>
        /// Delegate that triggers when the 2-factor auth passwords needs to be enterede
        /// </summary>
        public event Login2FA TwoFaUpdate;

        /// <summary>
        /// Triggers the 2-factor auth delegate and notifies any subscribers
        /// </summary>
        /// <param name="response"></param>
        internal virtual void OnTwoFaUpdate(LoginResponse response)
        {
            // Does nothing when no handler is attached. The delegate is read once, so an
            // unsubscribe during the call cannot cause a null reference.
            TwoFaUpdate?.Invoke(response);
        }

        /// <summary>
        /// Delegate that triggers when login was successful
        /// </summary>
        public event LoginSuccess LoginSuccessUpdate;

        /// <summary>
        /// Triggers the LoginSucess delegate and notifies alsso subscribers
        /// </summary>
        internal virtual void OnLoginSuccessUpdate()
        {
            // Handlers run in turn on the calling thread, so UI subscribers must marshal to the
            // form's thread themselves.
            LoginSuccessUpdate?.Invoke();
        }
    }
}
