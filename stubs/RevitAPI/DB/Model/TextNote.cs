// Plain stand-in for Autodesk Revit's API (RevitAPI): text notes and their leaders. A note belongs
// to one view; its base direction follows its rotation in the view's plane.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum HorizontalTextAlignment { Left = 0, Center = 1, Right = 2 }

    public enum VerticalTextAlignment { Top = 0, Middle = 1, Bottom = 2 }

    /// <summary>Alignment flags stored in TEXT_ALIGN_HORZ / TEXT_ALIGN_VERT.</summary>
    public enum TextAlignFlags
    {
        TEF_ALIGN_LEFT = 64, TEF_ALIGN_RIGHT = 128, TEF_ALIGN_CENTER = 256,
        TEF_ALIGN_TOP = 512, TEF_ALIGN_BOTTOM = 1024, TEF_ALIGN_MIDDLE = 2048,
    }

    public enum TextNoteLeaderTypes { TNLT_ARC_L = 0, TNLT_ARC_R = 1, TNLT_STRAIGHT_L = 2, TNLT_STRAIGHT_R = 3 }

    public class TextNoteOptions
    {
        public TextNoteOptions() { TypeId = ElementId.InvalidElementId; HorizontalAlignment = HorizontalTextAlignment.Left; VerticalAlignment = VerticalTextAlignment.Top; }
        public ElementId TypeId { get; set; }
        public HorizontalTextAlignment HorizontalAlignment { get; set; }
        public VerticalTextAlignment VerticalAlignment { get; set; }
        public bool KeepRotatedTextReadable { get; set; }
        /// <summary>Radians, anticlockwise in the view's plane.</summary>
        public double Rotation { get; set; }
    }

    public class Leader
    {
        private readonly TextNote m_owner;
        private XYZ m_elbow;
        private XYZ m_end;

        internal Leader(TextNote owner, TextNoteLeaderTypes leaderType, XYZ anchor, XYZ elbow, XYZ end)
        {
            m_owner = owner; LeaderType = leaderType; Anchor = anchor; m_elbow = elbow; m_end = end;
        }

        public TextNoteLeaderTypes LeaderType { get; private set; }
        public XYZ Anchor { get; private set; }

        public XYZ Elbow
        {
            get { return m_elbow; }
            set { XYZ old = m_elbow; m_owner.Document.RecordUndo(() => m_elbow = old); m_elbow = value; }
        }

        public XYZ End
        {
            get { return m_end; }
            set { XYZ old = m_end; m_owner.Document.RecordUndo(() => m_end = old); m_end = value; }
        }
    }

    public class TextNote : Element
    {
        private readonly List<Leader> m_leaders = new List<Leader>();
        private string m_text;
        private XYZ m_coord;

        private TextNote(Document document) : base(document)
        {
            Category = Category.GetCategory(document, BuiltInCategory.OST_TextNotes);
            AddParameter(BuiltInParameter.TEXT_ALIGN_HORZ, "水平方向の位置合わせ", StorageType.Integer, (int)TextAlignFlags.TEF_ALIGN_LEFT);
            AddParameter(BuiltInParameter.TEXT_ALIGN_VERT, "垂直方向の位置合わせ", StorageType.Integer, (int)TextAlignFlags.TEF_ALIGN_TOP);
        }

        public static TextNote Create(Document document, ElementId viewId, XYZ position, string text, TextNoteOptions options)
        {
            View view = document.GetElement(viewId) as View;
            if (view == null) throw new ArgumentException("The id is not the id of a view.", "viewId");
            if (view.IsTemplate) throw new ArgumentException("Text notes cannot be placed in a view template.", "viewId");
            if (string.IsNullOrEmpty(text)) throw new ArgumentException("The text is empty.", "text");
            if (!(document.GetElement(options.TypeId) is TextNoteType)) throw new ArgumentException("The type is not a text note type.", "options");
            document.RequireTransaction();
            TextNote note = new TextNote(document);
            note.Name = text;
            note.m_text = text;
            note.m_coord = position;
            note.OwnerViewId = viewId;
            note.SetTypeId(options.TypeId);
            double rotation = options.Rotation;
            if (options.KeepRotatedTextReadable)
            {
                // Text reading upside down is turned half a turn, as Revit keeps it readable.
                double a = Math.IEEERemainder(rotation, 2 * Math.PI);
                if (a > Math.PI / 2 + 1.0e-9 || a <= -Math.PI / 2 + 1.0e-9) rotation = a + Math.PI;
            }
            note.BaseDirection = (view.RightDirection * Math.Cos(rotation) + view.UpDirection * Math.Sin(rotation)).Normalize();
            note.UpDirection = view.ViewDirection.CrossProduct(note.BaseDirection).Normalize();
            note.HorizontalAlignment = options.HorizontalAlignment;
            note.VerticalAlignment = options.VerticalAlignment;
            note.get_Parameter(BuiltInParameter.TEXT_ALIGN_HORZ).SetInternal((int)(options.HorizontalAlignment == HorizontalTextAlignment.Left ? TextAlignFlags.TEF_ALIGN_LEFT
                : options.HorizontalAlignment == HorizontalTextAlignment.Right ? TextAlignFlags.TEF_ALIGN_RIGHT : TextAlignFlags.TEF_ALIGN_CENTER));
            note.get_Parameter(BuiltInParameter.TEXT_ALIGN_VERT).SetInternal((int)(options.VerticalAlignment == VerticalTextAlignment.Top ? TextAlignFlags.TEF_ALIGN_TOP
                : options.VerticalAlignment == VerticalTextAlignment.Bottom ? TextAlignFlags.TEF_ALIGN_BOTTOM : TextAlignFlags.TEF_ALIGN_MIDDLE));
            document.AddElement(note);
            return note;
        }

        public XYZ BaseDirection { get; private set; }
        public XYZ UpDirection { get; private set; }
        public HorizontalTextAlignment HorizontalAlignment { get; private set; }
        public VerticalTextAlignment VerticalAlignment { get; private set; }

        /// <summary>Adds a leader from the text's left or right side; its elbow and end start a little out and down.</summary>
        public Leader AddLeader(TextNoteLeaderTypes leaderType)
        {
            bool left = leaderType == TextNoteLeaderTypes.TNLT_ARC_L || leaderType == TextNoteLeaderTypes.TNLT_STRAIGHT_L;
            double step = 5.0 / 304.8;
            XYZ side = left ? BaseDirection.Negate() : BaseDirection;
            XYZ anchor = m_coord;
            XYZ elbow = anchor + side * step;
            XYZ end = elbow + side * step - UpDirection * step;
            Leader leader = new Leader(this, leaderType, anchor, elbow, end);
            Document.RecordUndo(() => m_leaders.Remove(leader));
            m_leaders.Add(leader);
            return leader;
        }

    }
}
