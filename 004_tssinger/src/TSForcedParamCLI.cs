/*
 * Internal type that holds no state; its constructor and its disposal do nothing.
 */
namespace tssinger
{
	using System;

    internal class TSForcedParamCLI : IDisposable
	{
		public TSForcedParamCLI()
		{

		}

        #region IDisposable メンバ
        protected virtual void Dispose(bool destructor)
        {
        }

    #endregion

		#region IDisposable メンバ

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
} // namespace tssinger
