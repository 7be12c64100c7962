/*
 * Lazily computes and caches, in one process-wide instance, the version of the assembly that
 * contains VersionInfo as a dotted string, which RestClient sends as a request header.
 */
using System;
using System.Reflection;

namespace Smartphone.Core.Framework
{
	public class VersionInfo
	{
		private static readonly Lazy<VersionInfo> SingletonInstance = new Lazy<VersionInfo>(() => new VersionInfo());

		private readonly Lazy<string> _frameworkVersion;

		private VersionInfo()
		{
			_frameworkVersion = new Lazy<string>(GetFrameworkVersion);
		}

		public static VersionInfo Instance => SingletonInstance.Value;

		public string FrameworkVersion => _frameworkVersion.Value;

		private string GetFrameworkVersion()
		{
			// Evaluated once through the Lazy field, so later reads return the cached string.
			return GetType().GetTypeInfo().Assembly.GetName().Version.ToString();
		}
	}
}
