/*
 * Gives each T one shared object, created with Activator on type initialization and returned by
 * Instance.
 */
using System;

namespace com.game.basescript
{
	public class Singleton<T> where T : new()
	{
		private static T instance = Activator.CreateInstance<T>();

		public static T Instance
		{
			get
			{
				return instance;
			}
		}

		protected Singleton()
		{
		}
	}
}
