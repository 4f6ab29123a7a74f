// Stand-in for Unity's engine exceptions.
using System;

namespace UnityEngine
{
    /// <summary>
    /// These derive straight from Exception here, while Unity's derive from SystemException, so a
    /// catch of SystemException does not take them.
    /// </summary>
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException(string message) : base(message) { }
    }

    public class UnassignedReferenceException : Exception
    {
        public UnassignedReferenceException(string message) : base(message) { }
    }
}
