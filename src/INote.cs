/*
 * Defines the chart data that XmlSerializer reads and writes. NoteFormat holds song metadata and a
 * list of notes of mixed types, and the XmlElement attributes let each concrete note type be
 * written and read back as itself. A position is a joint plus a beat with 32 beats per joint,
 * which is how LongNote and BpmChange compute it. NormalNote and ExtendsNote can link to another
 * note to form a chain, and each type's toString builds a JSON-like text by concatenation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlInclude(typeof(INote))]
public class NoteFormat
{
    /// <summary>
    /// Each XmlElement entry names one type allowed in the list, using the type name as the element
    /// name, so that type survives a round trip.
    /// </summary>
    [XmlElement(Type = typeof(INote))]
    [XmlElement(Type = typeof(NormalNote))]
    [XmlElement(Type = typeof(LongNote))]
    [XmlElement(Type = typeof(SwipeNote))]
    [XmlElement(Type = typeof(ExtendsNote))]
    [XmlElement(Type = typeof(BpmChange))]
    public List<INote> noteList;
    public string songName;
    public string artistName;
    public int bpm;
    public string difficult;
    public int level;
    public float offset;
}

[Serializable]
public abstract class INote
{
    /// <summary>
    /// Together with beat this gives a timeline position of joint * 32 + beat.
    /// </summary>
    public int joint;
    public float beat;
    public float line;

    public int division = 32;

    public bool initialized;

    /// <summary>
    /// XmlSerializer needs a parameterless constructor, so every concrete note type also keeps one.
    /// </summary>
    public INote()
    {

    }

    public abstract string toString();
}

[Serializable]
[XmlInclude(typeof(INote))]
public class NormalNote : INote
{
    [XmlElement(typeof(INote))]
    [XmlElement(typeof(NormalNote))]
    [XmlElement(typeof(ExtendsNote))]
    public INote link;

    public bool firstSlide = true;

    public NormalNote()
    {
        
    }

    public NormalNote(float _line, float _beat, int _joint)
    {
        line = _line;
        beat = _beat;
        joint = _joint;
    }

    public void setLink(INote _link)
    {
        link = _link;
    }

    public INote getLink()
    {
        return link;
    }

    public override string toString()
    {
        if (link == null)
        {
            // The floats are written with the current culture's format, so beat 1.5 can come out
            // as 1,5.
            string temp = "{\"joint\":" + joint + ",\"beat\":" + beat + ",\"line\":" + line + "}";
            return temp;
        }
        else
        {
            string temp = "{\"joint\":" + joint + ",\"beat\":" + beat + ",\"line\":" + line + "}";
            return temp;
        }
        
    }
}

[Serializable]
[XmlInclude(typeof(INote))]
public class LongNote : INote
{
    public float size;

    public LongNote()
    {
        
    }

    public LongNote(float _line, int _startJoint, int _endJoint, float _startBeat, float _endBeat)
    {
        line = _line;
        beat = _startBeat;
        joint = _startJoint;
        // Length in beats from start to end, giving joint * 32 + beat for each end: start 1/0 and
        // end 2/8 gives 72 - 32 = 40.
        size = _endJoint * 32 + _endBeat - (_startJoint * 32 + _startBeat);
    }

    public override string toString()
    {
        string temp = "{\"joint\":" + joint + ",\"beat\":" + beat + ",\"line\":" + line + ",\"size\":" + size + "}";
        return temp;
    }
}

[Serializable]
[XmlInclude(typeof(INote))]
public class SwipeNote : INote
{
    public string direction;

    public SwipeNote()
    {
        
    }

    public SwipeNote(float _beat, int _joint, string _direction)
    {
        beat = _beat;
        joint = _joint;
        direction = _direction;
    }

    public override string toString()
    {
        // Only direction is quoted, because it is a string. Swipe notes carry no line.
        string temp = "{\"joint\":" + joint + ",\"beat\":" + beat + ",\"direction\":\"" + direction + "\"}";
        return temp;
    }
}

[Serializable]
[XmlInclude(typeof(INote))]
public class ExtendsNote : INote
{
    [XmlElement(typeof(INote))]
    [XmlElement(typeof(NormalNote))]
    [XmlElement(typeof(ExtendsNote))]
    public INote link;
    /// <summary>
    /// size is whole and length is fractional. Only size appears in toString.
    /// </summary>
    public int size;
    public float length;

    public bool firstSlide = true;

    public ExtendsNote()
    {

    }

    public ExtendsNote(float _line, int _joint, float _beat, int _size)
    {
        line = _line;
        joint = _joint;
        beat = _beat;
        size = _size;
    }

    public void setLink(INote _link)
    {
        link = _link;
    }

    public INote getLink()
    {
        return link;
    }

    public override string toString()
    {
        // The size key contains spaces, unlike the other keys.
        string temp = "{\"joint\":" + joint + ",\"beat\":" + beat + ",\"line\":" + line + ",\"size on the length\":" + size + "}";
        return temp;
    }
}

[Serializable]
[XmlInclude(typeof(INote))]
public class BpmChange : INote
{
    public int bpm;

    public BpmChange()
    {

    }

    public BpmChange(int bpm)
    {
        this.bpm = bpm;
    }

    /// <summary>
    /// The comparisons look only at the timeline position, not the bpm. Joint 1 beat 8 (40) is less
    /// than joint 2 beat 0 (64).
    /// </summary>
    public static bool operator <(BpmChange bpm, BpmChange value)
    {
        return bpm.joint * 32 + bpm.beat < value.joint * 32 + value.beat;
    }
    
    public static bool operator >(BpmChange bpm, BpmChange value)
    {
        return bpm.joint * 32 + bpm.beat > value.joint * 32 + value.beat;
    }
    
    public static bool operator <=(BpmChange bpm, BpmChange value)
    {
        return bpm.joint * 32 + bpm.beat <= value.joint * 32 + value.beat;
    }
    
    public static bool operator >=(BpmChange bpm, BpmChange value)
    {
        return bpm.joint * 32 + bpm.beat >= value.joint * 32 + value.beat;
    }
    
    /// <summary>
    /// Two changes at the same position are equal even when their bpm values differ.
    /// </summary>
    public static bool operator ==(BpmChange bpm, BpmChange value)
    {
        return bpm.joint * 32 + bpm.beat == value.joint * 32 + value.beat;
    }
    
    public static bool operator !=(BpmChange bpm, BpmChange value)
    {
        return (bpm.joint * 32 + bpm.beat) != (value.joint * 32 + value.beat);
    }

    public override string toString()
    {
        string temp = "{\"joint\":" + joint + ",\"beat\":" + beat + ",\"bpm\":" + bpm + "}";
        return temp;
    }
}
