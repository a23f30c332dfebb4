/*
 * An exception type that adds no members to Exception.
 */
using System;

namespace TransferGUI.Exceptions
{
	public class MutexNotObtainedException : Exception { }
}
