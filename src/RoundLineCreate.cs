using UnityEngine;

public class RoundLineCreate : MonoBehaviour {

    LineRenderer lineRenderer;
    GameObject mRoundLine;
    float radius;

    public Transform anchorPlanet;
    public Color c1 = Color.white;
    public Color c2 = Color.white;
    public int lengthOfLineRenderer = 369;

    // Use this for initialization
    void Start () {
        // The radius is measured once here, so the circle does not follow later movement of either
        // body.
        radius =  Vector3.Distance(anchorPlanet.transform.position, transform.position);

        mRoundLine = new GameObject("RoundLine");
        mRoundLine.transform.parent = transform;

        lineRenderer = mRoundLine.AddComponent<LineRenderer>();
        lineRenderer.material = new Material(Shader.Find("Particles/Additive"));
        lineRenderer.SetColors(c1, c2);
        lineRenderer.SetWidth(0.2f, 0.2f);

        //这个就是定义这个line能有多少个Vertics
        lineRenderer.SetVertexCount(lengthOfLineRenderer);

        for (int i = 0; i < lengthOfLineRenderer; i++)
        {

            // calculate my X and Z using my Radius
            float ang = i * Mathf.PI / 180;
            // Each point is i degrees around the anchor. With 369 points the last ones pass 360
            // degrees and land back on the start, which closes the ring.
            Vector3 pos = new Vector3(radius * Mathf.Cos(ang), 0f, radius * Mathf.Sin(ang));

            // Here it sets the position using the line renderer
            lineRenderer.SetPosition(i,  anchorPlanet.transform.position + pos);
        }
    }

    // Update is called once per frame
    void Update () {

    }
}
