/*
 * Returns the text form of the first IPv4 unicast address across all network interfaces, in the
 * order the platform lists them; if no interface has one, it returns the loopback string instead.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Collections;

namespace GarriTor.Network
{
	/// <summary>
	/// Helper functions.
	/// </summary>
	public class Helper
	{
		/// <summary>Helper functions.</summary>
		protected Helper()
		{
		}

		/// <summary>Gets the first local IPv4 address, or 127.0.0.1 if none is found.</summary>
		public static string GetLocalIP()
		{
			NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
			int index = 0;
			while (index < interfaces.Length)
			{
				IEnumerator<UnicastIPAddressInformation> enumerator = interfaces[index].GetIPProperties().UnicastAddresses.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						UnicastIPAddressInformation current = enumerator.Current;
						// Addresses of any other family, such as IPv6, are skipped.
						if (current.Address.AddressFamily == AddressFamily.InterNetwork)
						{
							// Returning here still runs the finally block, so the enumerator is
							// disposed on this early exit as well.
							return current.Address.ToString();
						}
					}
				}
				finally
				{
					if (enumerator != null)
					{
						enumerator.Dispose();
					}
				}
				index++;
			}
			return "127.0.0.1";
		}
	}
}
