namespace Rebex.Utils {
    using System;

    /// <summary>
    /// Dummy disposable, uses in 'using' statement when need no disposing.
    /// </summary>
    internal struct DummyDisposable : IDisposable {
        #region IDisposable Members

        /// <summary>
        /// Dummy.
        /// </summary>
        public void Dispose() { }

        #endregion
    }
}
