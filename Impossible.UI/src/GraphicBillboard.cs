using UnityEngine;

using Impossible.Graphics;

namespace Impossible.UI {
    // <summary>
    // Overview:
    //
    //    Not sure this fits into the GUI framework.
    //
    // </summary>
    [ExecuteInEditMode]
    public class GraphicBillboard : MonoBehaviour {
    
        public Camera targetCamera;
        int width;
        int height;

        public void Start () {
            
            if (targetCamera == null) {
                // Without a set camera this needs an object named "Camera" that has a Camera
                // component.
                targetCamera = GameObject.Find("Camera").GetComponent<Camera>();                
            }

            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null) {
                // The old filter and the quad it holds are destroyed and a new one added so the
                // mesh is rebuilt from the texture.
                DestroyImmediate(filter.sharedMesh);
                DestroyImmediate(filter);
            }

            gameObject.AddComponent<MeshFilter>();
            if (GetComponent<MeshRenderer>() == null) {
                gameObject.AddComponent<MeshRenderer>();
            }
        }
       
        public void OnDestroy() {
            ResetMesh();
        }

        public float Alpha {
            get {
                // Shaders with no _Color report full opacity, and setting Alpha on them does
                // nothing.
                if (!renderer.material.HasProperty("_Color")) {
                    return 1.0f;
                }
                return renderer.material.GetColor("_Color").a;    
            }
            set {
                if (!renderer.material.HasProperty("_Color")) {
                    return;
                }
                Color col = renderer.material.GetColor("_Color");
                col.a = value;
                renderer.material.SetColor("_Color", col);              
            }
        }

        void ResetMesh() {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null) {
                // The quad is made here and owned by this component, so it is destroyed together
                // with the filter's reference.
                DestroyImmediate(filter.sharedMesh);
                filter.sharedMesh = null;
            }
            // Zeroing the cached size makes the next UpdateMesh build a new quad.
            width = height = 0;
        }

        void UpdateMesh() {
            // reset if we don't have a mesh filter, a mesh anymore or we don't have a shader
            if (GetComponent<MeshFilter>() == null || GetComponent<MeshRenderer>() == null || 
                renderer.sharedMaterial == null) {
                ResetMesh();
                return;
            }
            Texture tex = renderer.sharedMaterial.mainTexture;
            if (tex == null) {
                ResetMesh();
                return;
            }
            // just is the texture isn't the right dimensions
            if (tex.width == width && tex.height == height) {
                return;
            } 
            ResetMesh();
            width = tex.width;
            height = tex.height;
            // The quad takes the texture's pixel size, so the billboard keeps the texture's
            // proportions.
            GetComponent<MeshFilter>().sharedMesh = Meshes.CreateQuad(width, height);
        }

        public void Update ()
        {       
            UpdateMesh();
            if (targetCamera != null) {
                transform.LookAt(transform.position + 
                                 targetCamera.transform.rotation * Vector3.back, 
                                 targetCamera.transform.rotation * Vector3.up);
            }
        }
    }

    public static class GraphicBillboards {

        // <summary>
        // Creates a new graphics billboard for the specified texture, using the specied
        // shade and ensing it is the same scale (correct ratio) as the texture.
        // </summary>        
        public static GraphicBillboard Create(Texture texture, Shader shader, float scale)
        {
            GameObject go = new GameObject("Graphic Billboard");
            // Scale multiplies the pixel-sized quad, so a 256 by 128 texture at scale 0.01 spans
            // 2.56 by 1.28 units.
            go.transform.localScale = Vector3.one * scale;
            go.AddComponent<MeshFilter>();
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            renderer.material.shader = shader;
            renderer.material.mainTexture = texture;
            return go.AddComponent<GraphicBillboard>();
        }
    }
}
