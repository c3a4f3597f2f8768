// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptEntityOptions
    {
        private readonly List<Tuple<Type, bool>> allowedClasses = new List<Tuple<Type, bool>>();

        public PromptEntityOptions(string message)
        {
            Message = message;
        }

        public string Message { get; }

        public bool AllowNone { get; set; }

        internal string RejectMessage { get; private set; }

        public void SetRejectMessage(string message)
        {
            RejectMessage = message;
        }

        /// <summary>
        /// Accepted without SetRejectMessage called first, unlike AutoCAD, which throws then.
        /// </summary>
        public void AddAllowedClass(Type type, bool exactMatch)
        {
            allowedClasses.Add(Tuple.Create(type, exactMatch));
        }

        internal bool Allows(Type type)
        {
            return allowedClasses.Count == 0 ||
                   allowedClasses.Any(allowed => allowed.Item2 ? allowed.Item1 == type : allowed.Item1.IsAssignableFrom(type));
        }
    }
}
