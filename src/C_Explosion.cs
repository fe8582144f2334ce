/*
 * Builds and animates a fire burst from many spawned sprite objects. After about one second of
 * Update calls, Update calls RunEffect once. GenerateExplosion then creates two side bases, a top
 * base with a child bow, and sets of fire bows. Later frames move the bases outward, swing the
 * bows around the side bases, slide top bows along short paths and grow a chain of circles. Lists
 * are index-aligned with their companions: Bows with Angles, Radiuses and Velocities; BowsTop with
 * VelocitiesTop and PositionTop; Circles with CirclesVelocities. When AnimProgress passes 2.5 the
 * spawned objects are destroyed and the lists emptied.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_Explosion : C_FadeEffect
{
    public Sprite BowSprite;
    public Sprite CircleSprite;
    public Sprite TopSprite;
    public Material FireMaterial;

    /// <summary>
    /// The side bases are bow sprites placed and turned every frame; TopCircle is the top base, and
    /// its child bow is destroyed with it.
    /// </summary>
    GameObject RightCircle;
    GameObject LeftCircle;
    GameObject TopCircle;
    /// <summary>
    /// Orbiting bows; a positive angle puts a bow around the right base, a negative one around the
    /// left base.
    /// </summary>
    List <GameObject> Bows = new List<GameObject> ();
    List<GameObject> BowsTop = new List<GameObject>();
    List<GameObject> Circles = new List<GameObject>();
    List<Vector2> CirclesVelocities = new List<Vector2>();

    List<float> Angles       = new List<float>();
    List<float> Radiuses     = new List<float>();
    List<float> Velocities   = new List<float>();
    List<float> VelocitiesTop = new List<float>();
    /// <summary>
    /// Fraction along a top bow's path: in (0, 1) on the right, in (-1, 0) on the left.
    /// </summary>
    List<float> PositionTop  = new List<float>();

    /// <summary>
    /// splashTime delays the first run, and splash makes that automatic start happen once;
    /// splashTime is never reset, so later RunEffect calls start at once.
    /// </summary>
    float splashTime = 1f;
    bool splash = true;

    public override void RunEffect()
    {
        AnimProgress = 0;
        this.GetComponent<SpriteRenderer>().enabled = true;
        GenerateExplosion();
        Run = true;
    }

    // Use this for initialization
    void Start ()
    {
        this.GetComponent<SpriteRenderer>().enabled = false;
    }

    void Update()
    {
        if (splashTime > 0f)
        {
            splashTime -= Time.deltaTime;
            return;
        }

        if (splash)
        {
            splash = false;
            RunEffect();
        }

        if (!Run)
        {
            return;
        }

        // At 1/0.7 per second, AnimProgress reaches 2.5 after 1.75 seconds.
        this.AnimProgress += Time.deltaTime / 0.7f;

        if (AnimProgress > 2.5f)
        {
            AnimProgress = 0;
            Run = false;
            for (int i = 0; i < Circles.Count; i++)
                Destroy(Circles[i]);
            for (int i = 0; i < Bows.Count; i++)
                Destroy(Bows[i]);
            for (int i = 0; i < BowsTop.Count; i++)
                Destroy(BowsTop[i]);
            Circles.Clear();
            Bows.Clear();
            BowsTop.Clear();
            CirclesVelocities.Clear();
            Angles.Clear();
            Radiuses.Clear();
            Velocities.Clear();
            VelocitiesTop.Clear();
            PositionTop.Clear();


            Destroy(RightCircle);
            Destroy(LeftCircle);
            Destroy(TopCircle);

            

            this.GetComponent<SpriteRenderer>().enabled = false;
        }

        //позиции огня
        Vector3 bowR = transform.position + new Vector3(20, 1, 0);
        // The side bases travel from 20 to 40 units either side of the object; the top base goes
        // from 16 below to 29 above.
        Vector3 bowL = transform.position + new Vector3(-20, 1, 0);
        Vector3 bowTop = transform.position + new Vector3(0, -16, 0);

        Vector3 bowToR = transform.position + new Vector3(40, 2, 0);
        Vector3 bowToL = transform.position + new Vector3(-40, 2, 0);
        Vector3 bowToTop = transform.position + new Vector3(0, 29, 0);

        if (Color == "yellow")
        {
            // Yellow shifts the whole top path 4 units down.
            bowTop = transform.position + new Vector3(0, -20, 0);
            bowToTop = transform.position + new Vector3(0, 25, 0);
        }

        float angleMin = 0;
        float angleMax = 45;//угол разворота
        // Interpolation is not clamped: at AnimProgress 2 the angle is 90 and the right base sits
        // 60 units right, since 2*40 - 20 = 60.
        float angle = angleMin * (1 - AnimProgress) + angleMax * AnimProgress;

        Vector3 posR = bowR * (1 - AnimProgress) + bowToR * AnimProgress;
        Vector3 posL = bowL * (1 - AnimProgress) + bowToL * AnimProgress;
        Vector3 posTop = bowTop * (1 - AnimProgress) + bowToTop * AnimProgress;

        // Resetting to identity before Rotate makes the turn absolute rather than adding up frame
        // by frame.
        RightCircle.transform.rotation = new Quaternion(0, 0, 0, 1);
        RightCircle.transform.Rotate(new Vector3(0, 0, -angle));

        LeftCircle.transform.rotation = new Quaternion(0, 0, 0, 1);
        LeftCircle.transform.Rotate(new Vector3(0, 0, 90+angle));

        RightCircle.transform.position = posR + new Vector3(0, 0, -0.1f);
        LeftCircle.transform.position = posL + new Vector3(0, 0, -0.1f);
        TopCircle.transform.position = posTop + new Vector3(0,0,-0.1f);

        
        for (int i = 0; i < Bows.Count; i++)
        {
            Vector3 center = Vector3.zero;
            float offset = 0;
            // Angles advance in radians and wrap by π/2 within their side, so 1.6 becomes about
            // 0.029; the base's current turn is added as offset.
            if (Angles[i] > 0)
            {
                // A stored 0.025 (0.005 times 5) times 40 per second turns a bow 1 radian per
                // second.
                Angles[i] += Velocities[i] * Time.deltaTime*40;
                if (Angles[i] > Mathf.PI / 2)
                    Angles[i] -= Mathf.PI / 2;

                center = posR;
                offset = angle * Mathf.Deg2Rad;
            }
            else if (Angles[i] < 0)
            {
                Angles[i] -= Velocities[i] * Time.deltaTime*40;
                if (Angles[i] < -Mathf.PI / 2)
                    Angles[i] += Mathf.PI / 2;
                center = posL;
                offset = -angle * Mathf.Deg2Rad;
            }

            Bows[i].transform.position = GetPosition(center, Radiuses[i], Angles[i] + offset);
            
            float xSubt = Bows[i].transform.position.x - center.x;
            // Atan2(dx, dy) gives the bow's direction from its center; a bow straight below gives
            // 180 degrees, so the sprite turns to 45.
            offset = Mathf.Atan2(xSubt, Bows[i].transform.position.y - center.y);
            Bows[i].transform.rotation = new Quaternion(0, 0, 0, 1);
            Bows[i].transform.Rotate(new Vector3(0, 0, 225 -offset*Mathf.Rad2Deg));
        }

        Vector3 offsetTop = Vector3.zero;
        Vector3 offsetTopTo = Vector3.zero;
        for (int i = 0; i < BowsTop.Count; i++)
        {
            // Top bows are anchored at bowTop, the start point, so they do not move with the top
            // base.
            if (PositionTop[i] > 0)
            {
                PositionTop[i] += VelocitiesTop[i] * Time.deltaTime*40;
                if (PositionTop[i] > 1)
                    PositionTop[i] -= 1;

                offsetTop = new Vector3(4, 4, 0);
                offsetTopTo = new Vector3(16, -14, 0);
                // The path runs linearly from bowTop+(4,4) to bowTop+(16,-14): position 0.25 gives
                // bowTop+(7,-0.5), and passing 1 wraps back to the start.
                BowsTop[i].transform.position = bowTop + offsetTop * (1 - PositionTop[i]) + offsetTopTo * PositionTop[i] + new Vector3(0, 0, -0.1f);
                BowsTop[i].transform.rotation = new Quaternion(0, 0, 0, 1);
                BowsTop[i].transform.Rotate(new Vector3(0, 0, 15));
            }
            else if (PositionTop[i] < 0)
            {
                PositionTop[i] -= VelocitiesTop[i] * Time.deltaTime*40;
                if (PositionTop[i] < -1)
                    PositionTop[i] += 1;

                offsetTop = new Vector3(-4, 4, 0);
                offsetTopTo = new Vector3(-16, -14, 0);
                // Mirrored path from (-4,4) to (-16,-14), using -PositionTop as the fraction.
                BowsTop[i].transform.position = bowTop + offsetTop * (1 + PositionTop[i]) + offsetTopTo * -PositionTop[i] + new Vector3(0, 0, -0.1f);
                BowsTop[i].transform.rotation = new Quaternion(0, 0, 0, 1);
                BowsTop[i].transform.Rotate(new Vector3(0, 0, 75));
            }
        }

        // Reseeds from the current clock second, which sets the x jitter drawn for new circles
        // below.
        Random.seed = System.DateTime.Now.Second;

        // Red starts the circle chain at AnimProgress 1.1 (about 0.77 s), other colors at 1.0; the
        // first circle sits 17 below the object with zero velocity.
        float move = Color == "red" ? 1.1f : 1;
        if (AnimProgress > move && Circles.Count == 0)
        {
            Circles.Add(GenerateCircle(new Vector3(0, -17, 0)));
            CirclesVelocities.Add(Vector2.zero);
        }

        float sc = 0;
        for (int i = 0; i < Circles.Count; i++)
        {
            // Scale grows 12 units per second; circle i moves along its direction at 16*i units
            // per second, so the first circle stays put.
            sc = Circles[i].transform.localScale.x + 0.3f*Time.deltaTime*40;
            Circles[i].transform.localScale = new Vector3(sc, sc, 1);
            Circles[i].transform.position += (Vector3)CirclesVelocities[i]*0.4f*i * Time.deltaTime * 40;
        }

        if (Circles.Count > 0)
        {
            // Once the newest circle passes scale 1.2, about 0.1 s after it appears, another is
            // spawned offset from it by its y scale with up to 0.1 of x jitter; GenerateCircle
            // adds this object's position to that point. The new circle's velocity is the unit
            // direction from the previous circle.
            if (Circles[Circles.Count - 1].transform.localScale.x > 1.2f)
            {
                Vector3 pos = new Vector3(Circles[Circles.Count - 1].transform.position.x + Random.Range(-0.1f, 0.1f), Circles[Circles.Count - 1].transform.position.y + Circles[Circles.Count - 1].transform.localScale.y, 0);
                Circles.Add(GenerateCircle(pos));
                Vector2 vel = Circles[Circles.Count - 1].transform.position - Circles[Circles.Count-2].transform.position;
                vel.Normalize();
                CirclesVelocities.Add(vel);
            }
        }
    }

    void GenerateExplosion()
    {
        // The fixed seed makes each run's bow layout and speeds repeat.
        Random.seed = 0;

        // Each Generate call below resets this queue to RenderQueue - 1, which is the value left
        // afterwards.
        this.GetComponent<SpriteRenderer>().material.renderQueue = RenderQueue;

        // A run still going, or one started during the splash delay, gives up its bases here.
        if (Run)
        {
            Destroy(RightCircle);
            Destroy(LeftCircle);
            Destroy(TopCircle);
        }
        TopCircle = GenerateTop(Vector3.zero, 4);
        // Side bases get localScale.x/3, which GenerateBow multiplies by 3.5, so localScale.x 3
        // gives scale 3.5.
        RightCircle = GenerateBow(Vector3.zero, this.transform.localScale.x / 3);
        LeftCircle = GenerateBow(Vector3.zero, this.transform.localScale.x / 3);

        float angle = 0;

        float radiusMultiplier = Color == "red" ? 1 : 1; 
        // Bows are 1.7 times larger for colors other than red; the radius factor is 1 either way.
        float scaleMultiplier = Color == "red" ? 1 : 1.7f; 

        // Each side has three rings with different start angles, step ranges, scales, radii and
        // speeds; the first ring's steps of π/10 to π/8 from 0.01 yield 4 or 5 bows before π/2.
        // Update replaces the position argument.
        for (angle = 0.01f; angle < Mathf.PI / 2; angle += Random.Range(Mathf.PI / 10, Mathf.PI / 8))                                                                          //Сегментов вправо
            GenerateMovingBow(new Vector3(1, 0, transform.position.z), scaleMultiplier * this.transform.localScale.x * 0.033f, radiusMultiplier * this.transform.localScale.x * 1.06f, angle, 0.005f);     //это нужно чтобы огонь не шел поочередно
        for (angle = 0.1f; angle < Mathf.PI / 2; angle += Random.Range(Mathf.PI / 8, Mathf.PI / 6))
            GenerateMovingBow(new Vector3(1, 0, transform.position.z), scaleMultiplier * this.transform.localScale.x * 0.055f, radiusMultiplier * this.transform.localScale.x * 1.00f, angle, 0.004f);
        for (angle = 0.15f; angle < Mathf.PI / 2; angle += Random.Range(Mathf.PI / 6, Mathf.PI / 4))
            GenerateMovingBow(new Vector3(1, 0, transform.position.z), scaleMultiplier * this.transform.localScale.x * 0.040f, radiusMultiplier * this.transform.localScale.x * 1.12f, angle, Random.Range(0.006f,0.008f));

        // The left rings mirror the right with negative angles; only the first ring's scale
        // differs (0.044 against 0.033).
        for (angle = -0.01f; angle > -Mathf.PI / 2; angle -= Random.Range(Mathf.PI / 10, Mathf.PI / 8))                                                                          //Сегментов влево
            GenerateMovingBow(new Vector3(-1, 0, transform.position.z), scaleMultiplier * this.transform.localScale.x * 0.044f, radiusMultiplier * this.transform.localScale.x * 1.06f, angle, 0.005f);
        for (angle = -0.1f; angle > -Mathf.PI / 2; angle -= Random.Range(Mathf.PI / 8, Mathf.PI / 6))
            GenerateMovingBow(new Vector3(-1, 0, transform.position.z), scaleMultiplier * this.transform.localScale.x * 0.055f, radiusMultiplier * this.transform.localScale.x * 1.00f, angle, 0.004f);
        for (angle = -0.15f; angle > -Mathf.PI / 2; angle -= Random.Range(Mathf.PI / 6, Mathf.PI / 4))
            GenerateMovingBow(new Vector3(-1, 0, transform.position.z), scaleMultiplier * this.transform.localScale.x * 0.040f, radiusMultiplier * this.transform.localScale.x * 1.12f, angle, Random.Range(0.006f, 0.008f));

        // Each side gets top bows: steps of 0.3 to 0.4 from 0.01 give 3 or 4 bows, and a stored
        // velocity of 0.01 covers the path in 2.5 s.
        for (float i = 0.01f; i < 1; i += Random.Range(0.3f, 0.4f))
            GenerateMovingBowTop(i, 1.1f, 0.01f);
        for (float i = 0.01f; i < 1; i += Random.Range(0.2f, 0.3f))
            GenerateMovingBowTop(i, 1f, Random.Range(0.02f, 0.03f));

        for (float i = -0.01f; i > -1; i -= Random.Range(0.3f, 0.4f))
            GenerateMovingBowTop(i, 1.1f, 0.01f);
        for (float i = -0.01f; i > -1; i -= Random.Range(0.2f, 0.3f))
            GenerateMovingBowTop(i, 1f, Random.Range(0.02f, 0.03f));
    }

    /// <summary>
    /// Needs GenerateExplosion to have run; TopCircle, BowsTop and Circles keep their state.
    /// </summary>
    public void SetVisibility(bool value)
    {
        this.GetComponent<SpriteRenderer>().enabled = value;

        RightCircle.GetComponent<SpriteRenderer>().enabled = value;
        LeftCircle.GetComponent<SpriteRenderer>().enabled = value;

        for (int i = 0; i < Bows.Count; i++)
        {
            Bows[i].GetComponent<SpriteRenderer>().enabled = value;
        }
    }


    /// <summary>
    /// Angle 0 puts the point radius below center, π/2 puts it radius to the left and -π/2 radius
    /// to the right; z moves 0.1 toward negative.
    /// </summary>
    Vector3 GetPosition(Vector3 center, float radius, float angle)
    {
        return new Vector3(center.x - radius * Mathf.Sin(angle), center.y - radius * Mathf.Cos(angle), center.z)+ new Vector3(0, 0, -0.1f);
    }

    GameObject GenerateBow(Vector3 position, float scale)//Огонь на горизонтальных базах (горизонтальный огонь)
    {
        GameObject newObj = new GameObject("circle");
        newObj.AddComponent<SpriteRenderer>();
        this.GetComponent<SpriteRenderer>().material.renderQueue = RenderQueue -1;
        // Sorting one below this object draws the fire behind it.
        newObj.GetComponent<SpriteRenderer>().sortingOrder = this.GetComponent<SpriteRenderer>().sortingOrder-1;
        newObj.GetComponent<SpriteRenderer>().sprite = BowSprite;
        newObj.GetComponent<SpriteRenderer>().material = FireMaterial;
        newObj.transform.position = position + new Vector3(0, 0, -0.1f);
        newObj.transform.localScale = new Vector3(scale*3.5f, scale*3.5f, 1);

        return newObj;
    }

    GameObject GenerateCircle(Vector3 position)//Горизонтальный огонь (подрыва)
    {
        GameObject newObj = new GameObject("circle");
        newObj.AddComponent<SpriteRenderer>();
        this.GetComponent<SpriteRenderer>().material.renderQueue = RenderQueue-1;
        newObj.GetComponent<SpriteRenderer>().sortingOrder = this.GetComponent<SpriteRenderer>().sortingOrder - 1;
        newObj.GetComponent<SpriteRenderer>().sprite = CircleSprite;
        newObj.GetComponent<SpriteRenderer>().material = FireMaterial;
        // Position is relative to this object; scale starts at 0 and Update grows it.
        newObj.transform.position = this.transform.position + position + new Vector3(0, 0, -0.1f);
        newObj.transform.localScale = new Vector3(0, 0, 1);

        return newObj;
    }

    GameObject GenerateTop(Vector3 position, float scale)//Вертикальный огонь с электродов (на маленьких базах он хаотично двигается в них)
    {
        GameObject newObj = new GameObject("circle");
        newObj.AddComponent<SpriteRenderer>();
        this.GetComponent<SpriteRenderer>().material.renderQueue = RenderQueue -1;
        newObj.GetComponent<SpriteRenderer>().sortingOrder = this.GetComponent<SpriteRenderer>().sortingOrder - 1;
        newObj.GetComponent<SpriteRenderer>().sprite = TopSprite;
        newObj.GetComponent<SpriteRenderer>().material = FireMaterial;
        newObj.transform.position = position + new Vector3(0, 0, -0.1f);
        newObj.transform.localScale = new Vector3(scale, scale, 1);

        // The child bow sits 17 above and is flipped 180 degrees; parenting keeps its world
        // position and ties its lifetime to TopCircle.
        GameObject child = GenerateBow(newObj.transform.position + new Vector3(0, 17), 4);
        child.transform.Rotate(new Vector3(0, 0, 180));
        child.transform.parent = newObj.transform;

        return newObj;
    }

    void GenerateMovingBow(Vector3 position, float scale, float radius, float angle, float velocity)
    {
        Bows.Add(GenerateBow(position, scale));
        Angles.Add(angle);
        Radiuses.Add(radius);
        Velocities.Add(velocity *5);
    }

    void GenerateMovingBowTop(float position, float scale, float velocity)
    {
        GameObject newBow = GenerateBow(transform.position, scale);
        BowsTop.Add(newBow);
        VelocitiesTop.Add(velocity);
        PositionTop.Add(position);
        // The initial turn matches what Update applies on each side: 15 degrees on the right, 75
        // on the left.
        if (position > 0)
        {
            newBow.transform.Rotate(new Vector3(0, 0, 15));
        }
        else
        {
            newBow.transform.Rotate(new Vector3(0, 0, 75));
        }
    }
}
