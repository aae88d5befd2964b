/*
 * Adds extra horizontal spacing between the characters of a UI Text by shifting mesh vertices. It
 * splits the text on newlines and builds a Line per row that maps the row to a range of six-vertex
 * groups in the vertex stream. Each group then moves right by its character index in the row times
 * _textSpacing and is written back into the VertexHelper's four-vertex quads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text文字间距
/// </summary>
[AddComponentMenu("UI/Effects/TextSpacing")]
public class TextSpacing : BaseMeshEffect
{
    public float _textSpacing = 1.0f;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || vh.currentVertCount == 0)
        {
            return;
        }

        //获取Text组件
        Text text = this.GetComponent<Text>();
        if (text == null)
        {
            MDebug.LogError("Missing Text component");
            return;
        }

        // 获取vertex数据
        List<UIVertex> vertexList = new List<UIVertex>();
        vh.GetUIVertexStream(vertexList);

        //按换行分行
        string[] lines = text.text.Split('\n');
        Line[] lines1 = new Line[lines.Length];

        for (int i = 0; i < lines1.Length; i++)
        {
            //第一行的起始位置是0，其他行是所有行的字符数
            //每行的结束位置比字符数多一个，以便调整它后面的行之间的间距
            if (i == 0)
            {
                // Every row except the last gets one extra group for its newline character; for
                // "a\nbc", row 0 spans vertices 0 to 11 and row 1 spans 12 to 23.
                lines1[i] = new Line(0, lines[i].Length + 1);
            }
            else if (i > 0 && i < lines1.Length - 1)
            {
                lines1[i] = new Line(lines1[i - 1].EndVertexIndex + 1, lines[i].Length + 1);
            }
            else
            {
                lines1[i] = new Line(lines1[i - 1].EndVertexIndex + 1, lines[i].Length);
            }
        }

        UIVertex tempVertex;
        //遍历每行
        for (int i = 0; i < lines1.Length; i++)
        {
            //修改每行文字的间距
            //顶点按每6个一组分组，每组整体向右移动偏移量
            //每行的开始位置不变，所以从每行的开始位置加6开始修改
            for (int j = lines1[i].StartVertexIndex + 6; j <= lines1[i].EndVertexIndex; j++)
            {
                //确保顶点在vertexList中
                if (j >= 0 && j < vertexList.Count)
                {
                    tempVertex = vertexList[j];
                    // Integer division gives the character index in the row, so with spacing 2 the
                    // group at 12 to 17 in a row starting at 0 moves by 4.
                    tempVertex.position += new Vector3(_textSpacing * ((j - lines1[i].StartVertexIndex) / 6), 0, 0);
                    vertexList[j] = tempVertex;
                    //调整Mesh的顶点，如果调整完第一组的第4个顶点就转向第2组的第1个顶点
                    if (j % 6 <= 2)
                    {
                        vh.SetUIVertex(tempVertex, j / 6 * 4 + j % 6);
                    }

                    if (j % 6 == 4)
                    {
                        vh.SetUIVertex(tempVertex, j / 6 * 4 + j % 6 - 1);
                    }
                }
            }
        }
    }
}
