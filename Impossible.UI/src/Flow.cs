using System;
using System.Collections.Generic;
using UnityEngine;

namespace Impossible.UI {

    public class Flow : ScriptableObject {

        [Serializable]
        public class Node {
            
            public string name;
            public string sceneName;
            public List<Node> children = new List<Node>();
            
            public void LoadScene()
            {
                Application.LoadLevel(sceneName);
            }
        }

        public List<Node> roots;
        Stack<Node> nodes;
        
        public Flow() {}

        public void OnEnable()
        {
            nodes = new Stack<Node>();
            // Roots must be set before OnEnable, or this throws; only the first root becomes the
            // current node.
            if (roots.Count > 0) {
                nodes.Push(roots[0]);
            }
        }

        public Node CurrentNode {
            get {
                // Throws when the stack is empty, as it is with no roots or after JumpTo with no
                // path.
                return nodes.Peek();
            }
        }

        public Node Advance()
        {
            // Advancing without an index is only allowed when there is exactly one next node.
            if (CurrentNode.children.Count != 1) {
                throw new InvalidOperationException("attempt to advance multi-child node");
            }
            return Advance(0);
        }
        
        public Node Advance(int nodeIdx)
        {            
            nodes.Push(CurrentNode.children[nodeIdx]);
            return nodes.Peek();
        }
        
        public Node Retreat()
        {
            // The root is kept, so retreating from it stays at the root.
            if (nodes.Count > 1) nodes.Pop();
            return nodes.Peek();
        }

        public int[] FindPathByName(string name)
        {
            Stack<int> path = new Stack<int>();
            
            // search the root nodes
            for (int i = 0; i < roots.Count; i++) {
                path.Push(i);
                if (roots[i].name == name) {                    
                    // Stack.ToArray lists the newest entry first; copied into a new stack, the
                    // path comes back root to leaf.
                    return new Stack<int>(path).ToArray();                    
                }
                // recurse into child nodes
                if (FindPathByName(name, roots[i], path)) {
                    return new Stack<int>(path).ToArray();                    
                }
                // Each failed branch pops its index so the path holds only the branch being
                // searched.
                path.Pop();
            }
            return null;
        }
        
        bool FindPathByName(string name, Node parent, Stack<int> path)
        {   
            // recurse into child nodes
            for (int i = 0; i < parent.children.Count; i++) {
                path.Push(i);
                if (parent.children[i].name == name) {    
                    return true;                
                }
                  // recurse into child nodes
                if (FindPathByName(name, parent.children[i], path)) {
                    return true;
                }
                path.Pop();                
            }
            return false;
        }

        public void JumpTo(string name) {
            // A name that is not found gives null, which leaves the flow with no current node.
            JumpTo(FindPathByName(name));
        }

        public void JumpTo(int[] path)
        {
            nodes.Clear();
            if (path == null || path.Length == 0) {
                return;
            }
            // The first index is read as a root, so the path has to go root first, as
            // FindPathByName returns it.
            nodes.Push(roots[path[0]]);
            for (int i = 1; i < path.Length; i++) {                
                Advance(path[i]);
            }
        }
    }    
}
