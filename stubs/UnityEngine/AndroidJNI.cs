// Stand-in for the Unity engine (UnityEngine): AndroidJNI with no Java VM - every call does
// nothing and answers zero / null.
#pragma warning disable CS8981
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	[StructLayout(LayoutKind.Explicit)]
	public struct jvalue
	{
		[FieldOffset(0)] public bool z;
		[FieldOffset(0)] public byte b;
		[FieldOffset(0)] public char c;
		[FieldOffset(0)] public short s;
		[FieldOffset(0)] public int i;
		[FieldOffset(0)] public long j;
		[FieldOffset(0)] public float f;
		[FieldOffset(0)] public double d;
		[FieldOffset(0)] public IntPtr l;
	}

	public static class AndroidJNI
	{
		/// <summary>
		/// FindClass gives IntPtr.Zero here even for a class that exists, where Unity on Android
		/// returns a reference to it.
		/// </summary>
		public static IntPtr FindClass(string name) { return IntPtr.Zero; }
		public static void ExceptionClear() { }
		public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig) { return IntPtr.Zero; }
		public static IntPtr GetStaticObjectField(IntPtr clazz, IntPtr fieldID) { return IntPtr.Zero; }
		public static IntPtr NewGlobalRef(IntPtr obj) { return IntPtr.Zero; }
		public static IntPtr GetMethodID(IntPtr clazz, string name, string sig) { return IntPtr.Zero; }
		public static string CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return null; }
		public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { }
		public static IntPtr NewStringUTF(string bytes) { return IntPtr.Zero; }
	}
}
