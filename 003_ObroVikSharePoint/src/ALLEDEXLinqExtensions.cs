/*
 * Walks a forest lazily in depth-first pre-order, once with generics and once over the non-generic
 * IEnumerable. Pending nodes sit on an immutable singly linked stack of ListNode instead of in
 * recursion. Each root or child list is first pushed, which reverses it, and then copied back onto
 * the rest of the stack, so children come out in their given order and ahead of later siblings.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ObroVik.SharePoint
{
    internal static class ALLEDEXLinqExtensions
    {
        // Allows for iterating over node heirarchies using "Linq" (enumerateable) style

        public static IEnumerable<T> WithDescendants<T>(this IEnumerable<T> rootNodes, Func<T, IEnumerable<T>> next)
        {
            ListNode<T> nodeList = null;
            if (rootNodes != null)
                foreach (var item in rootNodes)
                    nodeList = new ListNode<T>(item, nodeList);
            while (nodeList != null)
            {
                var node = nodeList;
                var tail = nodeList.Next;
                // The callback for this node runs only when the consumer asks for the next item
                // after this yield. Example: roots A, B, where B has children c1, c2, yield B, c1,
                // c2, A, so roots come out last first.
                yield return node.Value;
                nodeList = null;
                var newNodes = next(node.Value);
                // A null child sequence counts as no children, and a null rootNodes gives an empty
                // result. No visited set is kept, so a node reachable from itself repeats without
                // end.
                if (newNodes != null)
                    foreach (var item in newNodes)
                        nodeList = new ListNode<T>(item, nodeList);
                if (nodeList != null)
                {
                    for (var current = nodeList; current != null; current = current.Next)
                    {
                        tail = new ListNode<T>(current.Value, tail);
                    }
                }
                nodeList = tail;
            }
        }

        public static IEnumerable WithDescendants(this IEnumerable rootNodes, Func<Object, IEnumerable> next)
        {
            ListNode<Object> nodeList = null;
            if (rootNodes != null)
                foreach (object item in rootNodes)
                    nodeList = new ListNode<Object>(item, nodeList);
            while (nodeList != null)
            {
                var node = nodeList;
                var tail = nodeList.Next;
                yield return node.Value;
                nodeList = null;
                var newNodes = next.Invoke(node.Value);
                if (newNodes != null)
                    foreach (object item in newNodes)
                        nodeList = new ListNode<Object>(item, nodeList);
                if (nodeList != null)
                {
                    for (var current = nodeList; current != null; current = current.Next)
                    {
                        tail = new ListNode<Object>(current.Value, tail);
                    }
                }
                nodeList = tail;
            }
        }
        
        private class ListNode<T>
        {
            public T Value { get; private set; }
            public ListNode<T> Next { get; private set; }
            public ListNode(T value, ListNode<T> next)
            {
                Value = value;
                Next = next;
            }
        }
    }
}
