/*
 * Builds a row of thirteen textured grid meshes as children and hides them. On RunEffect it slides
 * the group in and back out over 1.6 seconds while fading a companion sprite. CreateMeshBlock
 * fills Plants and Offsets together, and Update reads both by the same index. Each frame, Update
 * passes each block's phase, shifted by the group's x, to its shader as _Offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class C_PlantGrow : C_FadeEffect
{
    public Material material;
    public Texture texture;
    public Color MainColor;
    public GameObject Fade;

    /// <summary>
    /// Offsets[i] is the random phase of Plants[i], so both lists must stay the same length.
    /// </summary>
    public List<GameObject> Plants = new List<GameObject>();
    public List<float> Offsets = new List<float>();
    // Use this for initialization
    void Start ()
    {
        // Blocks sit Gap apart: one at x 0, then pairs at ±3 up to ±18, thirteen in all.
        float Gap = 3;
        int Length = 7;

        GetComponent<SpriteRenderer>().material.renderQueue = 0;
        GetComponent<SpriteRenderer>().sortingOrder = 160;

        CreateMeshBlock(new Vector3(0, Random.Range(-1.0f, 1.0f) , 0), Random.Range(0, Mathf.PI * 2));
        for (int i = 1; i < Length; i++)
        {
            CreateMeshBlock(new Vector3(Gap * i, Random.Range(-1.0f, 1.0f), 0), Random.Range(0, Mathf.PI * 2));
            CreateMeshBlock(new Vector3(-Gap * i, Random.Range(-1.0f, 1.0f), 0), Random.Range(0, Mathf.PI * 2));
        }

        if (Color == "right")
        {
            // Rotation is reset before turning so the quarter turn doesn't stack on an earlier
            // one.
            transform.localRotation = new Quaternion(0, 0, 0, 1);
            transform.Rotate(new Vector3(0, 0, 90));
        }
        else
        {
            transform.localRotation = new Quaternion(0, 0, 0, 1);
            transform.Rotate(new Vector3(0, 0, -90));
        }

        for (int i = 0; i < Plants.Count; i++)
        {
            Plants[i].GetComponent<MeshRenderer>().enabled = false;
        }
        if (Fade != null)
        {
            Color c = Fade.GetComponent<SpriteRenderer>().color;
            c.a = 0;
            Fade.GetComponent<SpriteRenderer>().color = c;
        }

        // Parks the group far off to the side until RunEffect starts the animation.
        transform.position = new Vector3(-100, 0, 0);
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (!Run)
            return;

        // Dividing by 0.8 makes AnimProgress reach 1 after 0.8 seconds and 2 after 1.6 seconds.
        AnimProgress += Time.deltaTime / 0.8f;

        if (AnimProgress > 2)
        {
            AnimProgress = 0;
            Run = false;
            for (int i = 0; i < Plants.Count; i++)
            {
                Plants[i].GetComponent<MeshRenderer>().enabled = false;
            }
            return;
        }

        float t = AnimProgress;

        // Folds progress into a rise and fall: AnimProgress 1.25 gives t 0.75.
        if (AnimProgress > 1)
            t = 2 - AnimProgress;

        if (Fade != null)
        {
            Color c = Fade.GetComponent<SpriteRenderer>().color;
            // Cubing keeps the sprite nearly clear until late: t 0.5 gives alpha 0.125.
            c.a = Mathf.Pow(t, 3);
            Fade.GetComponent<SpriteRenderer>().color = c;
        }

        float start = 37;
        float end = 17;      

        if (Color == "right")
        {
            // x moves from 37 toward 17 as t rises, so t 0.5 gives 27.
            transform.localPosition = new Vector3(start * (1 - t) + end * t, 0, 1);
            for (int i = 0; i < Plants.Count; i++)
            {
                Plants[i].GetComponent<MeshRenderer>().material.SetFloat("_Offset", Offsets[i] - transform.localPosition.x);
            }   
        }
        else
        {
            // Mirrors the other branch, running from -37 to -17 and raised 1.5 on y.
            transform.localPosition = new Vector3(-start * (1 - t) + -end * t, 1.5f, 0);
            for (int i = 0; i < Plants.Count; i++)
            {
                Plants[i].GetComponent<MeshRenderer>().material.SetFloat("_Offset", Offsets[i] + transform.localPosition.x);
            }
        }
    }
    /// <summary>
    /// Calling this mid-run restarts the cycle from zero rather than queuing a second one.
    /// </summary>
    public override void RunEffect()
    {
        AnimProgress = 0;
        Run = true;
        for (int i = 0; i < Plants.Count; i++)
        {
            Plants[i].GetComponent<MeshRenderer>().enabled = true;
        }
    }
    
    void CreateMeshBlock(Vector2 position, float yOffset)
    {
        GameObject Block = new GameObject("Block");
        Block.transform.parent = transform;
        Block.transform.localScale = new Vector3(0.7f, 2, 1);
        Block.transform.localPosition = position;

        Mesh mesh = new Mesh();
        Block.AddComponent<MeshFilter>();
        Block.AddComponent<MeshRenderer>();

        List<Vector3> objVertices = new List<Vector3>();
        List<Vector2> objUVs = new List<Vector2>();
        List<int> objTriangles = new List<int>();

        int columns = 11;
        int rows = 11;
        // Lays out an 11 by 11 vertex grid from -5 to 5, column by column, so vertex (j, i) has
        // index columns*j+i. That indexing needs rows equal to columns.
        for (int j = 0; j < columns; j++)
        {
            for (int i = 0; i < rows; i++)
            {
                objVertices.Add(new Vector3(j - (columns - 1) / 2.0f, i - (rows - 1) / 2.0f, 0));
                // U runs from 1 down to 0.875 and V from 0 to 0.5, so each block samples a narrow
                // strip of the texture.
                objUVs.Add(new Vector2(1.0f - j / 8.0f / (columns - 1), i / 2.0f / (rows - 1)));
                // Each vertex past the first row and column closes one cell with two triangles,
                // 200 triangles in all.
                if (j != 0 && i != 0)
                {
                    objTriangles.Add(columns * j + i);
                    objTriangles.Add(columns * j + i - 1);
                    objTriangles.Add(columns * (j - 1) + i - 1);

                    objTriangles.Add(columns * (j - 1) + i - 1);
                    objTriangles.Add(columns * (j - 1) + i);
                    objTriangles.Add(columns * j + i);
                }
            }
        }

        //Set data into mesh
        mesh.vertices = objVertices.ToArray();
        mesh.uv = objUVs.ToArray();
        mesh.triangles = objTriangles.ToArray();
        //normal
        mesh.RecalculateNormals();

        Block.GetComponent<MeshFilter>().mesh = mesh;
        material.mainTexture = texture;
        Block.GetComponent<MeshRenderer>().material = material;
        Block.GetComponent<MeshRenderer>().material.SetColor("_Color", MainColor);


        if (Color == "dark")
        {
            Block.GetComponent<MeshRenderer>().material.renderQueue = 0;
            Block.GetComponent<MeshRenderer>().sortingOrder = 160;
        }
        else
        {
            Block.GetComponent<MeshRenderer>().material.renderQueue = 0;
            Block.GetComponent<MeshRenderer>().sortingOrder = 160;
        }

        // Both lists are added to together to keep their indices matched.
        Plants.Add(Block);
        Offsets.Add(yOffset);
    }

}
