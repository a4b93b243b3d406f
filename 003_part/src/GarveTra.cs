using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Xml;
using Microsoft.SqlServer.Server;

public class GarveTra
{
    [SqlFunction]
    public static SqlXml XmlGroupingFunc(SqlXml sqlXml)
    {
        //группировка узлов по атрибуту uniqCodeTreeListColumn
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(sqlXml.CreateReader());
        // FirstChild is taken as the root element, so the input must start with that element and
        // not with a declaration or comment. Grouping starts at the root's children.
        PerformGrouping(xmlDoc.FirstChild.ChildNodes, "uniqCodeTreeListColumn");

        //для сравнения - простой метод
        XmlDocument xmlDoc2 = new XmlDocument();
        // The document is loaded a second time so that each method changes its own copy. Comparing
        // OuterXml needs two independent trees.
        xmlDoc2.Load(sqlXml.CreateReader());
        PerformGroupingMethod2(xmlDoc2, "uniqCodeTreeListColumn");

        //сравнение результатов переформирования xml двумя разными методами
        if (xmlDoc.OuterXml == xmlDoc2.OuterXml)
        {
            // Only the root element is returned, not the document node.
            XmlReader xmlReader = new XmlNodeReader(xmlDoc.FirstChild);
            return new SqlXml(xmlReader);
        }
        else
        {
            throw new ApplicationException("Результаты проведенных группировок не совпадают.");
        }
    }

    private static void PerformGrouping(XmlNodeList xmlNodeList, string groupingAttributeName)
    {
        List<List<XmlNode>> listListXmlNodes = new List<List<XmlNode>>();
        List<XmlNode> firstXmlNodes = new List<XmlNode>();

        //список узлов первого уровня
        foreach (XmlNode xmlNode in xmlNodeList)
        {
            firstXmlNodes.Add(xmlNode);
        }
        listListXmlNodes.Add(firstXmlNodes);

        // Для каждого списка узлов текущего уровня производим группировку,
        // затем списки дочерних узлов образуют следующий уровень,
        // пока узлы не закончатся
        do
        {
            // Every sibling list on this level is merged before any children are collected. This
            // way, children moved into a surviving node join that node's list on the next level.
            foreach (List<XmlNode> siblingXmlNodes in listListXmlNodes)
            {
                PerformGroupingLevel(siblingXmlNodes, groupingAttributeName);
            }

            List<List<XmlNode>> computedList = new List<List<XmlNode>>();

            foreach (List<XmlNode> siblingXmlNodes in listListXmlNodes)
            {
                foreach (XmlNode xmlNode in siblingXmlNodes)
                {
                    if (xmlNode.HasChildNodes)
                    {
                        List<XmlNode> childXmlNodes = new List<XmlNode>();
                        foreach (XmlNode xmlNodeSmall in xmlNode.ChildNodes)
                        {
                            childXmlNodes.Add(xmlNodeSmall);
                        }

                        // Each parent's children form a separate list, so merging only happens
                        // among siblings of one parent.
                        computedList.Add(childXmlNodes);
                    }
                }
            }
            listListXmlNodes = computedList;
        } while (listListXmlNodes.Count > 0);
    }

    private static void PerformGroupingLevel(List<XmlNode> xmlNodeList, string groupingAttributeName)
    {
        for (int i = 0; i < xmlNodeList.Count; i++)
        {
            XmlNode xmlNode1 = xmlNodeList[i];
            if (xmlNode1 == null) return;
            for (int j = i + 1; j < xmlNodeList.Count; j++)
            {
                XmlNode xmlNode2 = xmlNodeList[j];
                if (xmlNode2 == null) break;

                //простейший способ группировки
                if (xmlNode1.Attributes[groupingAttributeName].Value == xmlNode2.Attributes[groupingAttributeName].Value)
                {
                    while (xmlNode2.HasChildNodes)
                    {
                        // The child is detached before it is appended. The loop runs until the
                        // duplicate is empty, which keeps the order of the children.
                        XmlNode xmlNode = xmlNode2.RemoveChild(xmlNode2.FirstChild);
                        xmlNode1.AppendChild(xmlNode);
                    }

                    xmlNode2.ParentNode.RemoveChild(xmlNode2);
                    // The duplicate leaves the list, and j steps back so the node that moved into
                    // slot j is not skipped.
                    xmlNodeList.Remove(xmlNode2);
                    j--;
                }
            }
        }
    }

    /// <summary>
    /// Группировка путем поиска дубликатов в XML: дочерние узлы тех узлов, которые
    /// встречаются более 1-го раза, переносятся в первое вхождение узла.
    /// А дублирующий узел удаляется
    /// </summary>
    private static void PerformGroupingMethod2(XmlDocument xmlDoc, string groupingAttributeName)
    {
        XmlNode gr = xmlDoc.FirstChild.FirstChild;
        while (gr != null)
        {
            string firstUniqCodeValue = gr.Attributes[groupingAttributeName].Value;
            // This searches only gr's siblings, as PerformGrouping merges only siblings. Duplicates seen
            // earlier have already been removed, so list[0] is gr itself.
            XmlNodeList list = gr.ParentNode.SelectNodes("node[@" + groupingAttributeName + "=" + ToXPathLiteral(firstUniqCodeValue) + "]");
            if (list.Count > 1)
            {
                for (int i = 1; i < list.Count; i++)
                {
                    var duplicateNode = list[i];
                    while (duplicateNode.HasChildNodes)
                    {
                        XmlNode xmlNode = duplicateNode.RemoveChild(duplicateNode.FirstChild);
                        gr.AppendChild(xmlNode);
                    }
                    duplicateNode.ParentNode.RemoveChild(duplicateNode);
                }
            }
            // The walk is in document order, so gr is always the first remaining node with its
            // code among its siblings.
            gr = GetNextNode(gr);
        }
    }

    /// <summary>
    /// строковый литерал XPath для произвольного значения
    /// </summary>
    private static string ToXPathLiteral(string value)
    {
        if (value.IndexOf('\'') < 0) return "'" + value + "'";
        if (value.IndexOf('"') < 0) return "\"" + value + "\"";
        // For example, a'b"c becomes concat('a', "'", 'b"c').
        return "concat('" + value.Replace("'", "', \"'\", '") + "')";
    }

    /// <summary>
    /// поиск следующей ноды в xml
    /// </summary>
    private static XmlNode GetNextNode(XmlNode currentNode)
    {
        if (currentNode.HasChildNodes) return currentNode.FirstChild;

        if (currentNode.NextSibling != null) return currentNode.NextSibling;

        // After a leaf that has no next sibling, the walk climbs the ancestors until one has a
        // next sibling. If none has, it ends.
        while ((currentNode = currentNode.ParentNode) != null)
        {
            if (currentNode.NextSibling != null) return currentNode.NextSibling;
        }
        return null;
    }
}
