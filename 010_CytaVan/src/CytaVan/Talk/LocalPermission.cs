// LocalPermission.cs
namespace CytaVan.Talk
{
    using System.Security;
    using System.Security.Permissions;

    internal class LocalPermission
    {
        private static readonly byte[] regulation = new byte[32];

        /// <summary>
        /// The private constructor keeps code outside this class from creating an instance.
        /// </summary>
        private LocalPermission()
        {
        }
    }
}
