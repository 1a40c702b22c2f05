/*
 * Creates and tracks instances of CytaVan.Talk.Vocalizer, loaded by reflection from
 * CytaVan.Talk.dll beside this assembly. The type is resolved once and cached. Each product is
 * kept in a list so ReloadAll can call Reload on all of them in parallel, and Release drops one
 * and calls Destroy.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.MissionAssistant
{
	static class VocalizerFactory
	{
		static private System.Type type;
		static private List<dynamic> products = new List<dynamic>();

		static public void ReloadAll()
		{
			Parallel.ForEach(products, product =>
			{
				product.Reload();
			});
		}

		/// <summary>
		/// Forgets a product made by Create and destroys it, so ReloadAll no longer reaches it.
		/// </summary>
		static public void Release(object product)
		{
			products.Remove(product);
			((dynamic)product).Destroy();
		}

		static public dynamic Create()
		{
			try {
				// Calls from any other assembly are refused; the exception is logged and rethrown
				// like any other failure.
				if (System.Reflection.Assembly.GetCallingAssembly() != System.Reflection.Assembly.GetExecutingAssembly())
				{
					throw new System.Security.SecurityException("Assembly permission denied");
				}

				if(type == null)
				{
					var selfAssembly = System.Reflection.Assembly.GetExecutingAssembly();
					var assembly = System.Reflection.Assembly.LoadFrom(System.IO.Path.Combine(
						System.IO.Path.GetDirectoryName(selfAssembly.Location),
						"CytaVan.Talk.dll")
						);
					type = assembly.GetType("CytaVan.Talk.Vocalizer", true);
				}

				dynamic product = System.Activator.CreateInstance(type, true);
				products.Add(product);

				return product;
			} catch (System.Exception ex) {
				Logger.WriteErrorLog(ex);
				throw;
			}
		}
	}
}
