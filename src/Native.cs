/*
 * Binds to a Java activity through JNI so the game can ask it for the application URL and open its
 * reviews page. Initialize looks up the activity class and takes its static sInstance field as a
 * global reference. It also caches the method IDs of GetApplicationURL and OpenReviews, which the
 * public calls then invoke. sIsInitialize reports whether that lookup finished, and
 * OnDestroyActivity clears it again.
 */
using UnityEngine;

public class Native : EL_Singleton<Native> {
	public static bool IsInitialize() {
		return sIsInitialize;
	}

	public static string GetApplicationURL() {
		string ret = null;
		
		ret = AndroidJNI.CallStringMethod( sReference_Activity, sFunction_GetApplicationURL, NO_PARAMS );
		
		return ret;
	}

	public static void OpenReviews() {
		AndroidJNI.CallVoidMethod( sReference_Activity, sFunction_OpenReviews, NO_PARAMS );
	}

	#region Private Variables.
	private const string ACTIVITY_PACKAGE		= "com/summer/time/studio/OperaCoin";
	private const string ACTIVITY_CLASS_NAME	= "MainActivity";
	
	/// <summary>
	/// Argument array handed to the cached methods, which take no arguments.
	/// </summary>
	private static readonly jvalue[] NO_PARAMS = { new jvalue() };
	
	private static bool sIsInitialize = false;
	
	private static System.IntPtr sReference_Activity						= System.IntPtr.Zero;
	private static System.IntPtr sFunction_GetApplicationURL				= System.IntPtr.Zero;
	private static System.IntPtr sFunction_OpenReviews						= System.IntPtr.Zero;

	protected override void Initialize() {
		string activityName = CombinePackage( ACTIVITY_PACKAGE, ACTIVITY_CLASS_NAME );
		
		System.IntPtr activityClass	= AndroidJNI.FindClass( activityName );
		
		// A failed class lookup leaves a pending Java exception; it is cleared and the method
		// returns with sIsInitialize still false.
		if( System.IntPtr.Zero.Equals( activityClass ) ) {
			AndroidJNI.ExceptionClear();
			return;
		}

		System.IntPtr instanceFieldId	= AndroidJNI.GetStaticFieldID( activityClass,
							"sInstance", JNISignature.Class( activityName ) );
		System.IntPtr instance			= AndroidJNI.GetStaticObjectField( activityClass, instanceFieldId );
		// A global reference keeps the activity object usable in later calls, beyond the local
		// frame it was fetched in.
		sReference_Activity				= AndroidJNI.NewGlobalRef( instance );
		
		// The descriptor Ljava/lang/String; is the JNI form of a String return; OpenReviews below
		// uses V for void.
		sFunction_GetApplicationURL		= AndroidJNI.GetMethodID( activityClass,
							"GetApplicationURL", JNISignature.Function( "Ljava/lang/String;" ) );
		
		sFunction_OpenReviews			= AndroidJNI.GetMethodID( activityClass,
							"OpenReviews", JNISignature.Function( "V" ) );
		
		sIsInitialize = true;
	}
		
	private void OnCreateActivity() {
		Debug.Log( "before Initialize" );
		
		Initialize();
		
		Debug.Log( "after  Initialize" );
	}
	
	private void OnDestroyActivity() {
		// Only the flag is reset; the cached handles and the global reference are left as they
		// are.
		sIsInitialize = false;
	}
	#endregion

	#region private static Methods.
	private static string CombinePackage( string iFirst, string iSecond ) {
		return iFirst + "/" + iSecond;
	}
	
	/// <summary>
	/// Converts each argument by its exact runtime type into the matching jvalue field, for example
	/// an int into i and a bool into z.
	/// </summary>
	private static jvalue[] MakeParams( params object[] iParams ) {
		jvalue[] jparams = new jvalue[iParams.Length];
		for( int i = 0; i < iParams.Length; ++i ) {
			jvalue jvalue_em;
			jvalue_em = new jvalue();
			
			object param = iParams[i];
			System.Type type = param.GetType();
			
			if( System.Type.Equals( type, typeof(bool) ) ) {
				jvalue_em.z = (bool)param;
			} else if( System.Type.Equals( type, typeof(byte) ) ) {
				jvalue_em.b = (byte)param;
			} else if( System.Type.Equals( type, typeof(char) ) ) {
				jvalue_em.c = (char)param;
			} else if( System.Type.Equals( type, typeof(short) ) ) {
				jvalue_em.s = (short)param;
			} else if( System.Type.Equals( type, typeof(int) ) ) {
				jvalue_em.i = (int)param;
			} else if( System.Type.Equals( type, typeof(long) ) ) {
				jvalue_em.j = (long)param;
			} else if( System.Type.Equals( type, typeof(float) ) ) {
				jvalue_em.f = (float)param;
			} else if( System.Type.Equals( type, typeof(double) ) ) {
				jvalue_em.d = (double)param;
			} else if( System.Type.Equals( type, typeof(string) ) ) {
				// Strings become new Java strings created by NewStringUTF.
				jvalue_em.l = AndroidJNI.NewStringUTF( (string)param );
			} else {
				// Any other value must be a boxed IntPtr or the unboxing cast throws
				// InvalidCastException; a null argument already fails at GetType.
				jvalue_em.l = (System.IntPtr)param;
			} 
			
			jparams[i] = jvalue_em;
		}
		
		return jparams;
	}
	#endregion
}
