/*
 * Records where one line of text sits in a UI vertex stream with six vertices per character; for
 * example, start 12 and length 2 give end 23 and 12 vertices.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字每行在顶点序列中的起始位置和结束位置
/// </summary>
public class Line
{
    private int _startVertexIndex;
    private int _endVertexIndex;
    private int _vertexCount;

    public int StartVertexIndex
    {
        get { return _startVertexIndex; }
    }

    public int EndVertexIndex
    {
        get { return _endVertexIndex; }
    }

    public int VertexCount
    {
        get { return _vertexCount; }
    }

    public Line(int startVertexIndex, int length)
    {
        _startVertexIndex = startVertexIndex;
        _endVertexIndex = length * 6 - 1 + startVertexIndex;
        _vertexCount = length * 6;
    }
}
