/*
 * Reports device facts from the application context: whether Google Play services are available,
 * and whether the package name contains one of a fixed list of names.
 */
using System;
using Android.App;
using Android.Gms.Common;

namespace Smartphone.App.Android.Framework.Util {

	public static class AndroidHelper {

		public static bool SupportsGooglePlayServices() {
			var result = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable( Application.Context );
			return result == ConnectionResult.Success;
		}
		public static bool IsRuggedDevice() {
			// Upper-casing makes the match case-insensitive; a null context or package name yields
			// false.
			var packageName = Application.Context?.PackageName?.ToUpper();
			return packageName != null && ( packageName.Contains( "ZEBRA" ) || packageName.Contains( "HONEYWELL" ) || packageName.Contains( "CIPHERLAB" ) || packageName.Contains( "PANASONIC" ) || packageName.Contains( "DATALOGIC" ) || packageName.Contains( "CHAINWAY" ) );
		}


	}
}
