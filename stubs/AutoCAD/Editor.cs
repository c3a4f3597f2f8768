// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>
    /// The user's side of the command line: each prompt is printed and answered by one line of
    /// standard input. Objects are picked by their handle; the end of input cancels.
    /// </summary>
    public class Editor
    {
        private readonly Document document;

        internal Editor(Document document)
        {
            this.document = document;
        }

        public Matrix3d CurrentUserCoordinateSystem => Matrix3d.Identity;

        /// <summary>
        /// A blank answer gives None where AllowNone, else the prompt again; so does a handle of
        /// nothing, and a class that is not allowed after the reject message.
        /// </summary>
        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            while (true)
            {
                var answer = Ask(options.Message);
                if (answer == null)
                    return new PromptEntityResult(PromptStatus.Cancel, ObjectId.Null);
                if (answer.Length == 0 && options.AllowNone)
                    return new PromptEntityResult(PromptStatus.None, ObjectId.Null);
                var entity = document.Database.Find(answer) as Entity;
                if (entity != null && options.Allows(entity.GetType()))
                    return new PromptEntityResult(PromptStatus.OK, entity.ObjectId);
                if (entity != null)
                    Console.WriteLine(options.RejectMessage);
            }
        }

        /// <summary>
        /// Handles separated by spaces; a blank answer, or one that picks nothing, is an error.
        /// </summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions options)
        {
            var answer = Ask(options.MessageForAdding);
            if (answer == null)
                return new PromptSelectionResult(PromptStatus.Cancel, null);
            var picked = answer.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(handle => document.Database.Find(handle) as Entity)
                .Where(entity => entity != null)
                .Select(entity => entity.ObjectId);
            return Selection(picked);
        }

        /// <summary>
        /// The answer is "x,y"; anything else gives the prompt again.
        /// </summary>
        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            while (true)
            {
                var answer = Ask(options.Message);
                if (answer == null)
                    return new PromptPointResult(PromptStatus.Cancel, new Point3d());
                var coordinates = answer.Split(',');
                double x, y;
                if (coordinates.Length == 2 &&
                    double.TryParse(coordinates[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
                    double.TryParse(coordinates[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                    return new PromptPointResult(PromptStatus.OK, new Point3d(x, y, 0));
            }
        }

        /// <summary>
        /// The model-space entities whose DXF name is in the filter's Start list.
        /// </summary>
        public PromptSelectionResult SelectAll(SelectionFilter filter)
        {
            var names = filter.Values.Where(value => value.TypeCode == (int)DxfCode.Start)
                .SelectMany(value => ((string)value.Value).Split(',')).ToList();
            var picked = document.Database.ModelSpace.Cast<ObjectId>()
                .Where(id => names.Contains(id.ObjectClass.DxfName));
            return Selection(picked);
        }

        private static PromptSelectionResult Selection(IEnumerable<ObjectId> ids)
        {
            var objects = ids.Select(id => new SelectedObject(id)).ToList();
            return objects.Count == 0
                ? new PromptSelectionResult(PromptStatus.Error, null)
                : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(objects));
        }

        private static string Ask(string message)
        {
            Console.WriteLine(message);
            return Console.In.ReadLine()?.Trim();
        }
    }
}
