/*
 * Searches the WPF visual tree through VisualTreeHelper without holding any state. Three methods
 * recurse down from a parent, visiting children in index order and testing the Name dependency
 * property, the requested type, or both; the parent itself is never a candidate. One method walks
 * upward through GetParent and, unlike the others, tests its starting object first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;


internal static class VisualTreeFinder
{
    #region GetChildControls

    /// <summary> 取得物件中包含多個子物件 </summary>
    /// <param name="depObj">父物件</param>
    /// <param name="ChildNames">指定子物件name清單</param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Dictionary<String, DependencyObject> FindNamedChildren(DependencyObject depObj, List<string> ChildNames)
    {
        // Results are keyed by element name, so each name maps to the first element found for it
        // in depth-first child order. The early returns fire when the dictionary size equals
        // ChildNames.Count. If ChildNames holds a duplicate, such as ["a","a"], at most one entry
        // can exist and the whole subtree is walked.
        Dictionary<String, DependencyObject> dict = new System.Collections.Generic.Dictionary<string, DependencyObject>();
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
        {
            DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
            // A child whose name matches is still searched below, so listed names nested inside it
            // are collected too.
            if (child != null && ChildNames.Contains(child.GetValue(FrameworkElement.NameProperty).ToString()))
            {
                // A name that is already stored, met again in another branch before the early
                // return, is skipped.
                if (!dict.ContainsKey(child.GetValue(FrameworkElement.NameProperty).ToString()))
                    dict.Add(child.GetValue(FrameworkElement.NameProperty).ToString(), child);
                if (dict.Count == ChildNames.Count)
                    return dict;

                #region 當到最尾端還有child存在時 尋找子物件
                List<KeyValuePair<String, DependencyObject>> rtn = FindNamedChildren(child, ChildNames).ToList();                    
                if (rtn.Count != 0)
                {
                    rtn.ForEach(x => { if (!dict.ContainsKey(x.Key)) dict.Add(x.Key, x.Value); });
                }
                if (dict.Count == ChildNames.Count)
                    return dict;
                #endregion

            }
            else
            {
                List<KeyValuePair<String, DependencyObject>> rtn = FindNamedChildren(child, ChildNames).ToList();
                if (rtn.Count != 0)
                {
                    rtn.ForEach(x => { if (!dict.ContainsKey(x.Key)) dict.Add(x.Key, x.Value); });
                }
                if (dict.Count == ChildNames.Count)
                    return dict;
            }
        }
        return dict;
    }

    /// <summary> 取得物件中指定的child </summary>
    /// <param name="depObj">父層物件</param>
    /// <param name="name">指定child的name</param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static ChildItem FindFirstChild<ChildItem>(DependencyObject depObj, String name) where ChildItem : DependencyObject
    {
        // Walks depth-first in pre-order and returns the first descendant that is a ChildItem and
        // carries the given name. A child that fails either test is descended into, and null comes
        // back when nothing matches.
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
        {
            DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

            if (child != null && child is ChildItem && child.GetValue(FrameworkElement.NameProperty).ToString() == name)
            {
                return ((ChildItem)child);
            }
            else
            {
                ChildItem childOfChild = FindFirstChild<ChildItem>(child, name);

                if (childOfChild != null)
                    return childOfChild;
            }
        }
        return null;
    }
    #endregion

    #region GetChildrenControls
    /// <summary> 取得物件中所有的指定childs </summary>
    /// <param name="depObj">父層物件</param>
    /// <param name="name">指定child的Name String.Empty=全抓</param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static List<childrenItem> FindChildren<childrenItem>(DependencyObject depObj, String name) where childrenItem : FrameworkElement
    {
        // Gathers descendants in pre-order, and the recursion at the end of each pass runs for
        // every child, so matches nested inside other matches are included. For example, a
        // StackPanel holding TextBoxes named "a" and "b", searched with name "a", yields only "a";
        // with an empty name it yields both.
        DependencyObject elementChild = null;
        List<childrenItem> list = new List<childrenItem>();
        for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(depObj) - 1; i++)
        {
            elementChild = VisualTreeHelper.GetChild(depObj, i);
            if (elementChild is childrenItem)
            {
                if (((childrenItem)elementChild).Name == name || String.IsNullOrEmpty(name))
                {
                    list.Add((childrenItem)elementChild);
                }
            }
            list.AddRange(FindChildren<childrenItem>(elementChild, name));
        }
        return list;
    }
    #endregion

    #region GetParentControls

    /// <summary> 取得父層中指定的Control(如果只有類型是愈找到最接近的那個 如果還有指定name則要兩者都相符才取得) </summary>
    /// <param name="depObj">子層物件</param>
    /// <param name="name">父層物件的name類型</param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static parenItem FindAncestor<parenItem>(DependencyObject depObj, String name = null) where parenItem : class
    {
        // The loop tests depObj itself before any parent. Without a name, the first object of type
        // parenItem wins. With a name, the first FrameworkElement bearing it ends the walk, and
        // the as cast then yields null if that element is not a parenItem, rather than continuing
        // upward.
        while (depObj != null)
        {
            if (depObj is parenItem && name == null)
            {
                return depObj as parenItem;
            }
            else
            {
                if (name != null && depObj is FrameworkElement && ((FrameworkElement)depObj).Name == name)
                {
                    return depObj as parenItem;
                }
            }
            // GetParent yields null at the root, which ends the loop with a null result.
            depObj = VisualTreeHelper.GetParent(depObj);
        }
        return null;
    }
    #endregion
}
