using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class C_PlatformController : MonoBehaviour {
    //--------------------------------------------------//
    //שדות
    //--------------------------------------------------//

    //--------------------------------------------------//
    //שדות ציבוריים
    //--------------------------------------------------//

    //מערך ספרייטים של קוצים
    public Sprite[] SpikeSprites;
    //מערך ספרייטים של חורים
    public Sprite[] HoleSprites;
    //מערך ספרייטים של כלים
    public Sprite[] HolderSprites;
    //מערך ספרייטים של אפקטים דקורטיביים לכלים
    public Sprite[] HolderGlowSprites;
    //מערך ספרייטים של אפקטים דקורטיביים לקוצים
    public Sprite[] GlowSpikeSprites;
    //מערך ספרייטים של אפקטים דקורטיביים לחורים
    public Sprite[] GlowHoleSprites;
    //מערך ספרייטים של אפקטים דקורטיביים לגבולות
    public Sprite[] GlowBorderSprites;
    //ספרייט של חור בסופי הלוח
    public Sprite PlatformHoleEnd;
    //ספרייט לבדיקת אם השחקן בדיוק בחור
    public Sprite PerfectHole;
    //שינוי גודל של הקוצים
    public float SpikesScale;
    //רוחב מנומנם של שתי קוצים בתוך החור על מנת למנוע זליגה של קוצים מעבר לקצה
    public float SpikeWidth;
    //מספר פלטפורמות בכל חישוקית
    public int CircleHeight = 10;
    //ספרייט של אפקט בונוס
    public Sprite GlowSprite;
    //ספרייט של כוכביות
    public Sprite DropSprite;
    //צבע הכוכביות
    public Color DropColor;
    //הסתברות ליצירת כוכביות
    public float DropPropability;
    //שינוי גודל הכוכביות
    public float DropScale;
    //תצוגת כיתוב בונוס מושלם
    public GameObject PerfectLabel;
    //תצוגת ערך בונוס
    public GameObject PerfectBonusValue;
    //מערך כדורים המציגות את גיבוי הבונוס
    public GameObject[] Bars;
    //כדור לאות גיבוי מלא
    public GameObject FullBar;
    //הבונוס
    public GameObject PerfectBonus;
    //כלי מידע
    public GameObject HintHud;
    //מערך ספרייטים עבור מספר חישוקית
    public Sprite[] LabelSprites;

    //--------------------------------------------------//
    //שדות פרטיים
    //--------------------------------------------------//
    
    //טיפוס נתונים לזמן שיא
    public struct UserRecord {
        //מי שביצע שיא
        public UnityEngine.SocialPlatforms.IUserProfile UserProfile;
        //הערך
        public int Record;
    }

    //מעקב אחר התקדמות בונוס מושלם
    private int BonusProgress = 0;
    //ערך בונוס מושלם
    private int BonusValue = 1;
    //פלטפורמה שהשחקן אמור להגיע אליה כדי להתקדם
    private int PlatformToMove = 0;
    //אובייקט בקרב מרחף שכלי אמור להשתולל
    private GameObject PlatformToShake = null;
    //אובייקט שחקן
    private GameObject PlayerObject = null;
    //פסי וידאו
    private GameObject Stripe = null;
    //רשימת שחקנים שזמנם מוצג
    public List<UserRecord> UsersToShow = new List<UserRecord>();

    //--------------------------------------------------//
    //שדות ממשק
    //--------------------------------------------------//

    //מבנה של פלטפורמה
    public struct Platform {
        //כיוון הפלטפורמה (ימין/שמאל)
        public bool Orientation;
        //אורך הפלטפורמה
        public int Length;
        //נקודת התחלה של החור
        public int HoleBegin;
        //נקודת סיום של החור
        public int HoleEnd;
        //אובייקט-הורה
        public GameObject ParentObject;
        //אובייקט על מנת להציג אם השחקן בדיוק בחור
        public GameObject PerfectHoleObject;
        //רשימת אובייקטים
        public List<GameObject> Objects;
        //רשימת אפקטים דקורטיביים
        public List<GameObject> GlowObjects;
        //כוכבית
        public GameObject Soul;
        //אם זו חישוקית
        public bool Circle;
        //מספר מזהה של הפלטפורמה
        public int ID;

        //בדיקת תנאי התנגשות
        public int CheckCollision(Vector3 playerPos) {
            //ערכי נקודות לוגיים
            float a = Objects[2].transform.position.x;
            // Objects[2] is the hole sprite and Objects[4] is the hole-end sprite, as added in
            // CreatePlatform; reordering Objects there breaks this check.
            float b = Objects[4].transform.position.x;
            float c = (a + b) / 2;
            
            //התהפכות אם הפלטפורמה לשמאל
            if(!Orientation) {
                // Left-facing boards are mirrored, so x positions are negated to compare them in
                // the same frame as right-facing ones.
                a = -a;
                b = -b;
                c = -c;
            }
            
            //בדיקת מיקום השחקן
            float d = playerPos.y - ParentObject.transform.position.y;
            
            // Return 1 means outside the hole (a hit on spikes), 2 means within
            // PerfectRadius of the hole centre (a perfect pass), and 0 means a plain pass.
            // The checks run in this order, so a perfect pass is only reported when the player is
            // inside the hole.
            if(d < a + HoleBeginMargin)
                return 1;
            
            if(d > b + HoleEndMargin)
                return 1;
            
            if(Mathf.Abs(d - c - PerfectOffset) < PerfectRadius)
                return 2;
            
            return 0;
        }
    }

    //--------------------------------------------------//
    //שדות סטטיים
    //--------------------------------------------------//
    
    //פרמטרי התנגשויות לכל כוכביות ופלטפורמה
    //אורך התחנות הלוגי של הכוכביות
    public static float HoleBeginMargin = 0.8f;
    //אורך התחנות הלוגי של הפלטפורמות
    public static float HoleEndMargin = 0.3f;
    //רדיוס כניסה לערך מדויק
    public static float PerfectRadius = 0.25f;
    //מרכז התחנות הלוגי של הבונוסים
    public static float PerfectOffset = 0.35f;

    //מספר מזהה לפלטפורמה הבאה
    public static int CurrentPlatformID = 0;
    //מספר של כשלים בתור
    public static int PerfectMiss = 0;
    //שיא
    public static int CurrentRecord = 0;
    
    //רשימת הפלטפורמות הנמצאות בקרב כעת
    public static List<Platform> Platforms = new List<Platform>();

    //--------------------------------------------------//
    //שדות פיתוח
    //--------------------------------------------------//
    
    //מהירות
    private float Velocity;
    //שדה המציין אם הפלטפורמות מפסיקות לזוז
    public bool Stop = false;
    //שדה המציין אם להפיל פלטפורמות חדשות
    public bool Generate = false;

    //--------------------------------------------------//
    //שדות חבויים
    //--------------------------------------------------//
    private bool GenerateGlowObjects = false;
    private float BonusAlpha = 0;
    private float ShakeDisplacement = 0f;
    private float ShakeTime = 0;
    private float ShakeBegin = 0;
    private int Tutorial = 0;
    private C_MenuSystem MenuSystem;
    public int FailPlatform = 0;
    public bool PlatformToIgnore = false;

    //--------------------------------------------------//
    //שדות טיפוסים ורשימות
    //--------------------------------------------------//
    public List<bool> IsMoving = new List<bool>();
    public List<bool> Counted = new List<bool>();
    public List<bool> ToIgnore = new List<bool>();
    public float RestartTime = -1;

    //--------------------------------------------------//
    //שדות מיקום וגודל השחקן
    //--------------------------------------------------//
    Vector3 currentPosition = new Vector3(0, 0, -6);
    Vector3 currentScale = new Vector3(0.7f, 0.7f, 1);
    Vector3 targetScale = new Vector3(0.7f, 0.7f, 1);
    Vector3 targetPosition = new Vector3(0, 0, -6);

    //--------------------------------------------------//
    //שדות הסבר
    //--------------------------------------------------//
    bool HintInfo = false;
    int HintCount = 0;
    int HintCountPlatform = 0;
    //ספרייטים לרמזים
    public Sprite Hint2Sprite;
    public Sprite Hint3Sprite;
    public Sprite Hint4Sprite;
    public Sprite Hint5Sprite;
    public Sprite Hint6Sprite;
    public Sprite Hint7Sprite;
    public Sprite Hint8Sprite;
    public Sprite Hint9Sprite;
    public Sprite Hint10Sprite;
    public Sprite Hint11Sprite;

    //--------------------------------------------------//
    //שדות חדשים
    //--------------------------------------------------//
    //מספר פלטפורמות שנוצרו
    private int PlatformNumber = 0;
    //מספר חישוקית אחרונה שהשחקן עבר
    private int currentCircle = -1;
    //קבועים לאפקט של חצייה חישוקית
    private float CircleCrossAnimationTime = 0;

    //--------------------------------------------------//
    //פונקציות
    //--------------------------------------------------//

    //--------------------------------------------------//
    //פונקציות אירוע
    //--------------------------------------------------//
    void Start () {
        //איתחול שדות
        PlayerObject = GameObject.Find("player");
        Stripe = GameObject.Find("video_stripe");
        MenuSystem = GetComponent<C_MenuSystem>();
        Tutorial = GetComponent<C_Storage>().GetTutorial() ? 0 : 20;
    }
    
    //--------------------------------------------------//
    
    void Update () {
        //שמירת זמן בין פריימים
        float d = Time.deltaTime * 60;
        
        //שינוי הזעזוע
        ChangeShake();

        //בדיקת טעינת סרטון
        if(RestartTime >= 0) {
            //שינוי הזמן
            RestartTime -= d / 60;

            // Lights the loading stripe progressively: RestartTime 3 lights none of the 9
            // segments, and it fills to 9 as the time approaches 0 (about 3.4 segments per
            // second).
            if (RestartTime >= 0) {
                //שינוי פס טעינה
                for(int i = 0; i < 9 - RestartTime * 3.4f; i++)
                    Stripe.transform.GetChild(i).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            }
            else {
                //שינוי זמן
                RestartTime = -1;
                //העברת סרטון מאחור
                GameObject.Find("background_video").transform.localPosition = new Vector3(-30, 0, -2);
                //הפעלת אפקט
                MenuSystem.ScreenToChange = "screen_after_game";
                MenuSystem.RunEffect();
                //הפעלת זעזוע לפלטפורמה
                PlatformToShake = Platforms[FailPlatform].ParentObject;
                ShakeBegin = Platforms[FailPlatform].ParentObject.transform.position.y;
                Shake();
                //עצירת שירי רקע
                MenuSystem.GameSource.Stop();
                //הפעלת מוסיקת כישלון
                PlayerObject.GetComponents<AudioSource>()[0].Play();
            }
        }

        //אם יש לעצור את הפלטפורמות
        if(Stop) return;
        
        //בדיקה אם יש ליצור את הפלטפורמות
        if(!Generate) return;
        
        //שינוי מהירות
        Velocity = GetComponent<C_BackgroundMovement>().Velocity;
        
        //עדכון מיקום הכד הראשי
        transform.position -= new Vector3(0, Velocity * d, 0);
        
        //משתנה חבוי
        bool collisionChecked = false;
        
        //שינוי שקיפות של בונוס מושלם
        Color bc = Color.white;
        // The perfect label fades over 50 frames after each perfect pass sets BonusAlpha to 1.
        // This fade is counted per frame, not scaled by time.
        BonusAlpha -= 0.02f;
        BonusAlpha = Mathf.Clamp(BonusAlpha, 0, 1);
        bc.a = BonusAlpha;

        PerfectLabel.GetComponent<C_TextBox>().SetColor(bc);
        PerfectBonusValue.GetComponent<C_TextBox>().SetColor(bc);
        
        //מעבר לשחקן המרכזי
        if(transform.position.y > -1) {
            // Until the field scrolls past y = -1, the player is held large and high so it can
            // ease into place; after that it eases 5% per frame toward its target.
            currentScale = new Vector3(3, 3, 1);
            currentPosition = new Vector3(0, 12, -6);
        }
        else {
            currentPosition = currentPosition * 0.95f + targetPosition * 0.05f;
            currentScale = currentScale * 0.95f + targetScale * 0.05f;
            PlayerObject.transform.localScale = currentScale;
            PlayerObject.transform.localPosition = currentPosition;
        }

        //משתנה שמכיל את הפלטפורמות ישירה שהשחקן נמצא בה כעת
        int collision = -1;
        
        //בדיקה לכל הפלטפורמות
        for(int i = 0; i < Platforms.Count; i++) {
            //אם הפלטפורמה עולה
            if(IsMoving[i]) {
                //בדיקת טווח הזזה אופקי והתאמה לפלטפורמה הבאה
                if(Platforms[i].ParentObject.transform.position.y - transform.position.y > 0 ||
                   (Platforms[i].Length + 2) * SpikeWidth - Mathf.Abs(Platforms[i].ParentObject.transform.position.x) > 0.5f)
                    //עדכון מיקום הפלטפורמה
                    Platforms[i].ParentObject.transform.position +=
                        new Vector3(
                            Platforms[i].Orientation ? -Velocity * d : Velocity * d, 0, 0);
            }
            
            //בדיקת מרחק פלטפורמה לשחקן
            float dist = Mathf.Abs(Platforms[i].ParentObject.transform.position.y -
                         transform.position.y);

            //בדיקת מיקום השחקן ישירה בפלטפורמה
            collision =
                Platforms[i].CheckCollision(transform.position);
            
            //בדיקה אם הפלטפורמה עדיין רחוקה מהשחקן
            if(dist > 2) {
                //הבא רמז
                if(!GetComponent<C_Storage>().GetTutorial() && !Counted[i] && collision == 2 && HintCountPlatform == HintCount) {
                    //הצגת רמז
                    HintHud.GetComponent<SpriteRenderer>().enabled = true;
                    HintHud.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
                    HintHud.transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = true;
                    HintHud.transform.GetChild(2).gameObject.SetActive(false);
                    //עצירת פלטפורמות
                    Stop = true;
                    HintInfo = true;

                    //הצגת רמז בהתאם
                    if (HintCount == 7) {
                        HintHud.GetComponent<SpriteRenderer>().sprite = Hint2Sprite;
                        HintHud.transform.localRotation = Quaternion.identity;
                        HintHud.transform.Rotate(new Vector3(0, 0, 90));

                        HintHud.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = Hint3Sprite;
                        HintHud.transform.GetChild(1).transform.localRotation = Quaternion.identity;
                        HintHud.transform.GetChild(1).transform.Rotate(new Vector3(0, 0, -90));
                    } else if (HintCount == 1) {
                        HintHud.GetComponent<SpriteRenderer>().sprite = Hint4Sprite;
                        HintHud.transform.localRotation = Quaternion.identity;
                        HintHud.transform.Rotate(new Vector3(0, 0, 0));

                        HintHud.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = Hint5Sprite;
                        HintHud.transform.GetChild(1).transform.localRotation = Quaternion.identity;
                        HintHud.transform.GetChild(1).transform.Rotate(new Vector3(0, 0, 0));
                    } else if (HintCount == 5) {
                        HintHud.GetComponent<SpriteRenderer>().sprite = Hint8Sprite;
                        HintHud.transform.localRotation = Quaternion.identity;
                        HintHud.transform.Rotate(new Vector3(0, 0, 0));

                        HintHud.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = Hint9Sprite;
                        HintHud.transform.GetChild(1).transform.localRotation = Quaternion.identity;
                        HintHud.transform.GetChild(1).transform.Rotate(new Vector3(0, 0, 0));

                        HintHud.transform.GetChild(2).gameObject.SetActive(true);
                    } else if (HintCount == 6) {
                        HintHud.GetComponent<SpriteRenderer>().sprite = Hint10Sprite;
                        HintHud.transform.localRotation = Quaternion.identity;
                        HintHud.transform.Rotate(new Vector3(0, 0, 0));

                        HintHud.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = Hint11Sprite;
                        HintHud.transform.GetChild(1).transform.localRotation = Quaternion.identity;
                        HintHud.transform.GetChild(1).transform.Rotate(new Vector3(0, 0, 0));

                        HintHud.transform.GetChild(2).gameObject.SetActive(true);
                        HintHud.transform.GetChild(2).transform.localPosition += new Vector3(3, -3, 0);
                        HintHud.transform.GetChild(2).transform.Rotate(new Vector3(0, 0, 90));
                        HintHud.transform.GetChild(2).GetComponent<C_FocusAnim2>().dir = new Vector3(0, 1, 0);
                    } else if (HintCount != 0) {
                        HintHud.GetComponent<SpriteRenderer>().sprite = Hint6Sprite;
                        HintHud.transform.localRotation = Quaternion.identity;
                        HintHud.transform.Rotate(new Vector3(0, 0, 0));

                        HintHud.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = Hint7Sprite;
                        HintHud.transform.GetChild(1).transform.localRotation = Quaternion.identity;
                        HintHud.transform.GetChild(1).transform.Rotate(new Vector3(0, 0, 0));
                    }
                
                    //בדיקת הכיוון
                    if (Platforms[i].Orientation) {
                        HintHud.transform.GetChild(0).transform.rotation = new Quaternion(0, 0, 0, 1);
                        HintHud.transform.GetChild(0).transform.Rotate(new Vector3(0, 0, 135));
                        HintHud.transform.GetChild(0).transform.position = Platforms[i].PerfectHoleObject.transform.position + new Vector3(0.4f, 0, 0); 
                    }
                    else {
                        HintHud.transform.GetChild(0).transform.rotation = new Quaternion(0, 0, 0, 1);
                        HintHud.transform.GetChild(0).transform.Rotate(new Vector3(0, 0, 45));
                        HintHud.transform.GetChild(0).transform.position = Platforms[i].PerfectHoleObject.transform.position + new Vector3(-0.4f, 0, 0); 
                    }

                    //עדכון מצב
                    HintCountPlatform++;
                }
            }
            else {
                //בדיקה אם הפלטפורמה קרובה ואם השחקן עובר בחור
                if(
                    !Counted[i] &&
                    Platforms[i].ParentObject.transform.position.y - transform.position.y > -1 &&
                    collision == 0
                )
                    //הפעלת סאונד
                    if(!Platforms[i].Circle && !PlayerObject.GetComponents<AudioSource>()[4].isPlaying)
                        PlayerObject.GetComponents<AudioSource>()[4].Play();
                
                //בדיקה אם היינו בפלטפורמה
                if(
                    !Counted[i] &&
                    Platforms[i].ParentObject.transform.position.y - transform.position.y > 0
                ) {
                    //עדכון סטטוס וספירת רמזים שהושלמו
                    Counted[i] = true;
                    HintCount++;
                    
                    //סיום ההדרכה
                    if(HintCount > 7 && !GetComponent<C_Storage>().GetTutorial())
                        GetComponent<C_Storage>().SetTutorial(true);
                    
                    //בדיקת מידת הקולקשיין
                    if(collision == 2) {
                        //איפוס שקיפויות בונוס
                        BonusAlpha = 1;
                        //הוספת נקודות
                        MenuSystem.AddScore(1, true);
                        MenuSystem.AddScore(1, false);
                        //הוספת בונוס
                        BonusProgress++;
                        SetBonusProgress();
                        //שמיעה
                        if(!Platforms[i].Circle)
                            PlayerObject.GetComponents<AudioSource>()[1].Play();
                        //עדכון מספר הקוצרות הנוכחי
                        CurrentRecord += 2;
                    }
                    if(collision == 0) {
                        //הוספת קוצרות
                        MenuSystem.AddScore(1, false);
                        //הפחתת בונוס
                        BonusProgress--;
                        // Progress never drops below zero on a plain pass.
                        if(BonusProgress < 0) BonusProgress = 0;
                        SetBonusProgress();
                        //הגדלת מספר הקוצרות הלא מדויקות
                        PerfectMiss++;
                        CurrentRecord++;
                    }
                    
                    //בדיקה אם חישוקית
                    if(Platforms[i].Circle) {
                        //הפעלת אפקט
                        CircleCrossAnimationTime = 1;
                        currentCircle++;
                        
                        //הפעלת סאונד דיווח
                        PlayerObject.GetComponents<AudioSource>()[5].Play();
                    }
                }

                //בדיקת קוצרת
                if(Platforms[i].Soul != null) {
                    //מיקום מקור
                    Vector3 sp =
                        Platforms[i].Soul.GetComponent<C_SoulController>().GetPosition();
                    
                    //התניית מצב
                    if(Mathf.Abs(sp.x - transform.position.x) < 0.7f &&
                       Mathf.Abs(sp.y - transform.position.y) < 0.7f
                    ) {
                        // Free stops a star that was already collected or cleared from scoring
                        // twice; it is then parked off-screen at x=100.
                        if(Platforms[i].Soul.GetComponent<C_SoulController>().Free) {
                            //הוספת הניקוד וסאונד
                            MenuSystem.AddDrop(BonusValue);
                            PlayerObject.GetComponents<AudioSource>()[2].Play();
                        }
                        
                        //איפוס מצב ומיקום
                        Platforms[i].Soul.GetComponent<C_SoulController>().Free = false;
                        Platforms[i].Soul.transform.position = new Vector3(100, 0, 0);
                    }
                }
                
                //בדיקה אם השחקן נמצא בפלטפורמה והתוצאה שלה
                if(!collisionChecked) {
                    //בדיקת טווח
                    if(!ToIgnore[i]) {
                        if(
                            Platforms[i].ParentObject.transform.position.y - transform.position.y < 0.7f &&
                            Platforms[i].ParentObject.transform.position.y - transform.position.y > -0.7f
                        ) {
                            //בדיקת פריט
                            if(collision == 1) {
                                Stop = true;
                                
                                // The video continue is offered only once per run
                                // (PlatformToIgnore), only when a video is loaded, and only with a
                                // score between 50 and 150 inclusive.
                                if(MenuSystem.VideoLoaded && !PlatformToIgnore && MenuSystem.CurrentScore >= 50 && MenuSystem.CurrentScore <= 150) {
                                    //הצגת סרטון
                                    GameObject.Find("background_video").transform.localPosition = new Vector3(0, 0, -2);
                                    
                                    //הפסקת מוזיקה
                                    MenuSystem.GameSource.Pause();

                                    //אפקט טעינה
                                    RestartTime = 3;
                                    for(int i2 = 0; i2 < 9; i2++)
                                        Stripe.transform.GetChild(i2).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                                    
                                    //שמירת הפלטפורמה
                                    FailPlatform = i;
                                    
                                    //הפעלת סאונד
                                    PlayerObject.GetComponents<AudioSource>()[0].Play();
                                }
                                else {
                                    MenuSystem.ScreenToChange = "screen_after_game";
                                    MenuSystem.RunEffect();
                                    //הפעלת זעזוע לפלטפורמה
                                    PlatformToShake = Platforms[i].ParentObject;
                                    ShakeBegin = Platforms[i].ParentObject.transform.position.y;
                                    Shake();
                                    //עצירת שירי רקע
                                    MenuSystem.GameSource.Stop();
                                    //הפעלת מוסיקת כישלון
                                    PlayerObject.GetComponents<AudioSource>()[0].Play();
                                }
                            }
                                
                            collisionChecked = true;
                        }
                    }
                }
            }
        }
        
        //הפלת פלטפורמה חדשה
        if(Platforms.Count > 0)
            if(Platforms[Platforms.Count - 1].ParentObject.transform.position.y - transform.position.y > -17)
                Platforms.Add(CreateNextObstacle(Platforms[Platforms.Count - 1]));
        
        //הסר את הפלטפורמה העליונה
        if(Platforms.Count > 0)
            if(Platforms[0].ParentObject.transform.position.y - transform.position.y > 17) {
                //הסרת האובייקטים הגלויים
                for(int i2 = 0; i2 < Platforms[0].Objects.Count; i2++)
                    Destroy(Platforms[0].Objects[i2]);
                
                //הסרת האובייקטים החבויים
                for(int i2 = 0; i2 < Platforms[0].GlowObjects.Count; i2++)
                    Destroy(Platforms[0].GlowObjects[i2]);
                
                //הסרת הקוצרת
                if(Platforms[0].Soul != null) {
                    Platforms[0].Soul.GetComponent<C_SoulController>().End();
                    Destroy(Platforms[0].Soul);
                }

                //הסרת אובייקט
                Destroy(Platforms[0].ParentObject);

                //הסרת סט משתנים
                Platforms.RemoveAt(0);
                IsMoving.RemoveAt(0);
                Counted.RemoveAt(0);
                ToIgnore.RemoveAt(0);
                PlatformToMove--;
            }
        
        //שינוי צבע של אפקטים דקורטיביים
        Color back_color = GetComponent<C_BackgroundMovement>().BackColors[GetComponent<C_BackgroundMovement>().CurrentTheme];
        if(GetComponent<C_BackgroundMovement>().CurrentTheme == 0)
            back_color = new Color(1, 0.3f, 0);
        if(GetComponent<C_BackgroundMovement>().CurrentTheme == 1)
            back_color = new Color(1, 1, 1);

        float alpha;
        // Glow alpha grows with depth: 0 until y = -903, reaching 1 at y = -1204. It is forced to
        // 0 off the HUD screen.
        alpha = -3 - transform.position.y / 301f;
        alpha = Mathf.Clamp(alpha, 0, 1);
        if (MenuSystem.CurrentScreen != "screen_hud")
            alpha = 0;
        // Squaring alpha makes the blend toward the theme colour lag behind the fade-in.
        float blend = Mathf.Pow(alpha, 2);
        
        //קבלת צבע
        Color color = GetComponent<C_BackgroundMovement>().BackgroundColors[GetComponent<C_BackgroundMovement>().CurrentTheme] * (1 - blend) + back_color * blend;
        color.a = alpha;
        
        //איפוס מצב
        GenerateGlowObjects = false;

        //שינוי צבע
        if(alpha > 0) {
            GenerateGlowObjects = true;
            
            //שינוי צבע של פלטפורמה
            for(int i = 0; i < Platforms.Count; i++)
                for(int i2 = 0; i2 < Platforms[i].GlowObjects.Count; i2++)
                    Platforms[i].GlowObjects[i2].GetComponent<SpriteRenderer>().color = color;

            //שינוי צבע של השחקן עצמו
            PlayerObject.transform.GetChild(0).GetComponent<SpriteRenderer>().color = color;
        }

        //אפקט מעבר חישוקית
        if(CircleCrossAnimationTime > 0) {
            // BackFireColors is indexed by how many circles have been passed, so it needs at least
            // nine entries.
            Color back_color2 = GetComponent<C_MenuSystem>().BackFireColors[currentCircle];
            back_color2.a = CircleCrossAnimationTime;

            //שינוי צבע
            PlayerObject.transform.GetChild(0).GetComponent<SpriteRenderer>().color = back_color2;
            
            //גדילה
            float rad = 2.1f + (1 - CircleCrossAnimationTime) * 20;
            PlayerObject.transform.GetChild(0).transform.localScale = new Vector3(rad, rad, 1);
            
            //עדכון זמן
            CircleCrossAnimationTime -= Time.deltaTime;
            
            //סוף זמן
            if(CircleCrossAnimationTime < 0) {
                //איפוס מצב
                CircleCrossAnimationTime = 0;

                //שינוי צבע
                PlayerObject.transform.GetChild(0).GetComponent<SpriteRenderer>().color = color;
                PlayerObject.transform.GetChild(0).transform.localScale = new Vector3(2.1f, 2.1f, 1);
            }
        }
    }

    //--------------------------------------------------//
    //פונקציות פרטיות
    //--------------------------------------------------//
    //פונקציות זעזוע
    private void Shake() {
        //הגדרת מצב
        ShakeTime = 1;

        //הסרת הכוכביות מהמסך
        for(int i = 0; i < Platforms.Count; i++) {
            if(Platforms[i].Soul != null) {
                Platforms[i].Soul.GetComponent<C_SoulController>().Free = false;
                Platforms[i].Soul.transform.position = new Vector3(100, 0, 0);
            }
        }
    }
    
    //--------------------------------------------------//
    
    private void ChangeShake() {
        //תנודה דועכת
        ShakeDisplacement = Mathf.Sin(ShakeTime * 11) * ShakeTime * 0.8f;

        //קטינה
        ShakeTime -= 0.05f * Time.deltaTime * 40;
        if(ShakeTime < 0) ShakeTime = 0;

        //תזוזה
        if(ShakeTime > 0 && PlatformToShake != null) {
            // The player's local position is reset to (0,0,-6) each frame after the shake, which
            // overrides the easing in Update during the shake.
            PlayerObject.transform.localPosition = new Vector3(0, ShakeDisplacement, -6);
            PlatformToShake.transform.position = new Vector3(PlatformToShake.transform.position.x, ShakeBegin + ShakeDisplacement, PlatformToShake.transform.position.z);
        }
        else PlayerObject.transform.localPosition = new Vector3(0, 0, -6);
    }

    //--------------------------------------------------//
    
    //פונקציה של הצגת תצוגה חדשה לניקוד מושלם
    private void SetBonusProgress() {
        //שינוי שקיפות של סרגלים
        FullBar.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        for(int i = 0; i < Bars.Length; i++)
            Bars[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

        // Filling every bar doubles the star value, capped once it reaches 1,000,000, and restarts
        // progress at zero.
        if(BonusProgress == Bars.Length) {
            //חישוב ערך חדש עבור האובייקט
            FullBar.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            BonusProgress = 0;
            if(BonusValue < 1000000) BonusValue *= 2;
            //האזנת סאונד
            PlayerObject.GetComponents<AudioSource>()[3].Play();
        }
        else {
            //הצגת סרגלים נמצאים
            for(int i = 0; i < BonusProgress; i++)
                Bars[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        }
        
        //עדכון תצוגת ערך
        PerfectBonus.GetComponent<C_TextBox>().SetText("bonus -" + BonusValue);
    }
    
    //--------------------------------------------------//
    //פונקציות ציבוריות
    //--------------------------------------------------//
    
    //פונקציה לתזוזת הפלטפורמה
    public void MovePlatform() {
        //בדיקה אם יש הסבר ואם הסברו ראשוני עבר
        if(!GetComponent<C_Storage>().GetTutorial()) {
            //אישור רמז
            if(!HintInfo)
                return;
            
            //הסתרת הרמז והמשך המשחק
            Stop = false;
            HintInfo = false;
            HintHud.GetComponent<SpriteRenderer>().enabled = false;
            HintHud.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
            HintHud.transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = false;
            HintHud.transform.GetChild(2).gameObject.SetActive(false);

            //הפעלת תזוזה
            IsMoving[PlatformToMove] = true;
            //העלאת סט משתנים
            PlatformToMove++;
        }
        else {
            if(Stop) return;
            
            //הפעלת תזוזה
            IsMoving[PlatformToMove] = true;
            //העלאת סט משתנים
            PlatformToMove++;
        }
    }
    
    //--------------------------------------------------//
    
    //פונקציה לאיפוס פלטפורמות
    public void ResetPlatforms() {
        //הצגת שולחן מובילים
        if(GetComponent<C_Storage>().GetBestScore() > 10) {
            UserRecord userRecord = new UserRecord();
            userRecord.Record = GetComponent<C_Storage>().GetBestScore();
            userRecord.UserProfile = Social.localUser;
            UsersToShow.Clear();
            UsersToShow.Add(userRecord);
        }

        //איתחול מחדש של הרמז
        if(HintHud != null) {
            if(GetComponent<C_Storage>().GetTutorial()) {
                //משנה את מקומו ומשמיד
                HintHud.transform.localPosition = new Vector3(-300, 6.23f, 0);
                // Once the tutorial is done, the hint HUD is destroyed; later calls see it as
                // null.
                Destroy(HintHud);
            }
            else {
                //משנה את מקומו ומסתיר את הרמז
                HintHud.transform.localPosition = new Vector3(0, 6.23f, 0);
                HintHud.GetComponent<SpriteRenderer>().enabled = false;
                HintHud.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
                HintHud.transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = false;
                HintHud.transform.GetChild(2).gameObject.SetActive(false);
                HintInfo = false;
            }
        }
        
        //איפוס מצב
        CurrentPlatformID = 0;
        PerfectMiss = 0;
        CurrentRecord = 0;

        //הסרת כל הפלטפורמות
        for(int i = 0; i < Platforms.Count; i++) {
            //הסרת האובייקטים הגלויים
            for(int i2 = 0; i2 < Platforms[i].Objects.Count; i2++)
                Destroy(Platforms[i].Objects[i2]);
                    
            //הסרת האובייקטים החבויים
            for(int i2 = 0; i2 < Platforms[i].GlowObjects.Count; i2++)
                Destroy(Platforms[i].GlowObjects[i2]);

            //הסרת הקוצרת
            if(Platforms[i].Soul != null) {
                Platforms[i].Soul.GetComponent<C_SoulController>().End();
                Destroy(Platforms[i].Soul);
            }

            //הסרת אובייקט-הורה
            Destroy(Platforms[i].ParentObject);
        }
        //הסרת סט משתנים
        Platforms.Clear();
        IsMoving.Clear();
        Counted.Clear();
        ToIgnore.Clear();
        PlatformToMove = 0;
        PlatformToIgnore = false;
        RestartTime = -1;
        currentCircle = -1;
        
        //איפוס מצב ניקוד
        MenuSystem.ResetScore();
        BonusProgress = 0;
        BonusValue = 1;
        PlatformNumber = 0;
        SetBonusProgress();
        
        //איפוס מיקום שחקן
        PlayerObject.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
        PlayerObject.transform.localPosition = new Vector3(0, 30, -6);
    }
    
    //--------------------------------------------------//
    
    //פונקציה להמשך המשחק אחרי כישלון
    public void SetPlatformToIgnore() {
        //ביטול הפסקה
        RestartTime = -1;
        Stop = false;
        
        //ביטול הצגת סרטון
        GameObject.Find("background_video").transform.localPosition = new Vector3(-30, 0, -2);
        
        //חידוש סאונד
        MenuSystem.GameSource.Play();
        
        //הגדרת מצב
        PlatformToIgnore = true;
        ToIgnore[FailPlatform] = true;
        // The failing board is released only if it is the next board to release and has not
        // started moving, so the player can continue past it.
        if(!IsMoving[PlatformToMove] && PlatformToMove == FailPlatform) {
            IsMoving[PlatformToMove] = true;
            PlatformToMove++;
        }
    }
    
    //--------------------------------------------------//
    
    //פונקציה הראשית של יצירת הלוח
    public void GeneratePlatforms() {
        // Resets everything first, then seeds a fixed 21-long board with a hole from 6 to 16.
        // PlatformNumber starts at 1 so circle boards follow the seed.
        ResetPlatforms();

        PlatformNumber = 1;
        GenerateGlowObjects = false;
        Platforms.Add(CreatePlatform(21, 6, 16, new Vector3(-1, -18, -3)));
        Generate = true;
    }
    
    //--------------------------------------------------//
    //פונקציות יצירה
    //--------------------------------------------------//
    
    //פונקציה ליצירת הפלטפורמה הבאה השרירותית
    C_PlatformController.Platform CreateNextObstacle(Platform previous)
    {
        // Distance from the previous board's hole start to its current horizontal offset, used to
        // keep the next hole reachable.
        float x_pos = previous.HoleBegin * SpikeWidth - Mathf.Abs(previous.ParentObject.transform.position.x);
        float x_pos2 = Random.Range(-1f, -7f);
        
        //בדיקה אם חישוקית
        PlatformNumber++;
        // Every CircleHeight-th board is a circle board, only for the first nine circles; it gets
        // a smaller offset (-1..-2) so it sits nearer the middle.
        if(PlatformNumber % CircleHeight == 0 && PlatformNumber < CircleHeight * 10)
            x_pos2 = Random.Range(-1f, -2f);

        float y_pos = Random.Range(-3f, -13f);
        float diff = x_pos - y_pos;
        
        // Bounds for where the hole may start, in spike cells, from the gap between the previous
        // hole and this board's offset; Random.Range(int,int) excludes its upper bound, so HBegin
        // stays below MaxHoleBegin.
        int MaxHoleBegin = (int)((diff - x_pos2) / SpikeWidth) - 5;
        int MinHoleBegin = (int)(-x_pos2 / SpikeWidth) + 3;

        // Only one reroll of x_pos2 is made; the bounds are not recomputed, so HBegin can still
        // come from an inverted or empty range.
        if(MaxHoleBegin <= MinHoleBegin)
            x_pos2 = Random.Range(-1f, -7f);
        
        // Length depends only on the integer part of x_pos2: x_pos2 in (-1,0] gives 18, -3.4 gives
        // 24 (cast truncates toward zero to -3, then 20 - (-2)*2).
        int Length = 20 - ((int)x_pos2 + 1) * 2;
        int HBegin = Random.Range(MinHoleBegin, MaxHoleBegin);
        int HWidth = Random.Range(4, 10);
        
        // While the forced-tutorial counter runs, each board gets the widest hole (HWidth 10) and an
        // extra 5 units of vertical spacing; the counter reaching 1 marks the tutorial as done.
        if(Tutorial > 0) {
            if(Tutorial == 1)
                GetComponent<C_Storage>().SetTutorial(true);
                
            Tutorial--;
            HWidth = 10;
            y_pos -= 5;
        }
            
        if(HBegin + HWidth > Length - 3) HBegin = Length - 3 - HWidth;
        // Clamp keeps the hole inside the board with three cells of spikes after it; e.g. Length
        // 20, HWidth 8 gives HBegin at most 9. This can push HBegin below MinHoleBegin, and a
        // negative result would index SpikeSprites out of range.
        return CreatePlatform(Length, HBegin, HBegin + HWidth, new Vector3(x_pos2, previous.Objects[0].transform.position.y + y_pos, -3));
    }
    
    //--------------------------------------------------//
    
    //פונקציה הראשית של יצירת לוח מבוקר
    C_PlatformController.Platform CreatePlatform(int length, int holeBegin, int holeEnd, Vector3 position)
    {
        Platform Result = new Platform();

        //יצירת אובייקט-הורה
        Result.ParentObject = new GameObject("platform");
        Result.ParentObject.tag = "Player";
        //יצירת כיוון
        Result.Orientation = Random.Range(0, 100) >= 50;
        Result.Circle = false;
        
        //עדכון מספר פלטפורמה
        Result.ID = CurrentPlatformID;
        CurrentPlatformID++;
        
        if(!Result.Orientation) {
            position = new Vector3(-position.x, position.y, position.z);
        }
        Result.ParentObject.transform.position = position;

        //עידכון סטטוס תחיה
        IsMoving.Add(false);
        Counted.Add(false);
        ToIgnore.Add(false);
        
        Result.Length = length;
        Result.HoleBegin = holeBegin;
        Result.HoleEnd = holeEnd;
        Result.Objects = new List<GameObject>();
        Result.GlowObjects = new List<GameObject>();

        int theme = GetComponent<C_BackgroundMovement>().CurrentTheme;
        
        //ספרייטים של הכלי
        GameObject holder = new GameObject("holder");
        holder.AddComponent<SpriteRenderer>();
        holder.GetComponent<SpriteRenderer>().sortingOrder = 20;
        holder.GetComponent<SpriteRenderer>().sprite = HolderSprites[theme];
        holder.GetComponent<SpriteRenderer>().material.renderQueue = 0;
        //הגדרת מיקום של האובייקט בהתאם
        holder.transform.parent = Result.ParentObject.transform;
        holder.transform.position = position;
        holder.transform.localScale = new Vector3(Result.Orientation ? 1.2f : -1.2f, theme == 3 ? 1 : 1.2f, 1);
        holder.tag = "Player";
        //הוספת האובייקט לרשימה
        Result.Objects.Add(holder);

        //נקודת התחלה לקוצים
        Vector3 start_pos = position;
        
        //ספרייטים של הקוצים הראשונים
        GameObject spikes = new GameObject("spikes");
        spikes.AddComponent<SpriteRenderer>();
        spikes.GetComponent<SpriteRenderer>().sortingOrder = 20;
        // SpikeSprites is indexed by the spike count on each side of the hole, so it must hold an
        // entry for every possible HBegin and length - holeEnd.
        spikes.GetComponent<SpriteRenderer>().sprite = SpikeSprites[holeBegin];
        spikes.GetComponent<SpriteRenderer>().material.renderQueue = 0;
        //הגדרת כיוון
        spikes.transform.parent = Result.ParentObject.transform;
        spikes.transform.position = start_pos;
        spikes.transform.localScale = new Vector3(Result.Orientation ? SpikesScale : -SpikesScale, SpikesScale, 1);
        spikes.tag = "Player";
        //הוספת האובייקט לרשימה
        Result.Objects.Add(spikes);
        
        //עדכון מיקום על מנת להיווצר את האובייקט הבא
        start_pos +=
            new Vector3(
                Result.Orientation ? SpikeWidth * (holeBegin + 1) : -SpikeWidth * (holeBegin + 1), 0, 0);
        
        //ספרייטים של החור
        GameObject hole = new GameObject("hole");
        hole.AddComponent<SpriteRenderer>();
        hole.GetComponent<SpriteRenderer>().sortingOrder = 21;
        // HoleSprites is indexed by hole width minus 4, so widths 4..13 need at least 10 sprites.
        // CreateNextObstacle produces HWidth from 4 to 10.
        hole.GetComponent<SpriteRenderer>().sprite = HoleSprites[holeEnd - holeBegin - 4];
        hole.GetComponent<SpriteRenderer>().material.renderQueue = 0;
        //הגדרת כיוון
        hole.transform.parent = Result.ParentObject.transform;
        hole.transform.position = start_pos;
        hole.transform.localScale = new Vector3(Result.Orientation ? SpikesScale : -SpikesScale, SpikesScale, 1);
        hole.tag = "Player";
        //הוספת האובייקט לרשימות
        Result.Objects.Add(hole);
        
        //עדכון מיקום על מנת להיווצר את האובייקט הבא
        start_pos +=
            new Vector3(
                Result.Orientation ? SpikeWidth * (holeEnd - holeBegin) : -SpikeWidth * (holeEnd - holeBegin), 0, 0);
        
        //ספרייטים של קוצים שניים
        GameObject spikes2 = new GameObject("spikes");
        spikes2.AddComponent<SpriteRenderer>();
        spikes2.GetComponent<SpriteRenderer>().sortingOrder = 20;
        spikes2.GetComponent<SpriteRenderer>().sprite = SpikeSprites[length - holeEnd];
        spikes2.GetComponent<SpriteRenderer>().material.renderQueue = 0;
        //הגדרת כיוון
        spikes2.transform.parent = Result.ParentObject.transform;
        spikes2.transform.position = start_pos;
        spikes2.transform.localScale = new Vector3(Result.Orientation ? SpikesScale : -SpikesScale, SpikesScale, 1);
        spikes2.tag = "Player";
        //הוספת האובייקט לרשימה
        Result.Objects.Add(spikes2);

        //ספרייטים של סוף החור
        GameObject hole2 = new GameObject("hole");
        hole2.AddComponent<SpriteRenderer>();
        hole2.GetComponent<SpriteRenderer>().sortingOrder = 21;
        hole2.GetComponent<SpriteRenderer>().sprite = PlatformHoleEnd;
        hole2.GetComponent<SpriteRenderer>().material.renderQueue = 0;
        //הגדרת כיוון
        hole2.transform.parent = Result.ParentObject.transform;
        hole2.transform.position = start_pos;
        hole2.transform.localScale = new Vector3(Result.Orientation ? SpikesScale : -SpikesScale, SpikesScale, 1);
        hole2.tag = "Player";
        //הוספת האובייקט לרשימה
        Result.Objects.Add(hole2);
        
        //מיקום רשומת מובילים
        int PerfectPerRecord = (CurrentRecord + PerfectMiss) / 2;
        int RecordHere = CurrentRecord + (Result.ID - PerfectPerRecord);
        // Iterates backwards because matched entries are removed from UsersToShow inside the loop.
        for(int i = UsersToShow.Count - 1; i >= 0; i--) {
            if(RecordHere >= UsersToShow[i].Record) {
                //יצירת סימן השיא
                GameObject rip = (GameObject)GameObject.Instantiate(GameObject.Find("RIP"));
                rip.transform.parent = Result.ParentObject.transform;
                rip.GetComponent<SpriteRenderer>().sortingOrder = 21;
                rip.GetComponent<SpriteRenderer>().material.renderQueue = 0;
                rip.transform.localPosition = new Vector3(Result.Orientation ? 1.57f : -1.57f, 0, 0);
                
                //תמונת בעל השיא
                GameObject record = new GameObject();
                record.AddComponent<SpriteRenderer>();
                record.GetComponent<SpriteRenderer>().sortingOrder = 21;
                record.GetComponent<SpriteRenderer>().material.renderQueue = 0;
                record.GetComponent<SpriteRenderer>().material.SetTexture("_MainTex", UsersToShow[i].UserProfile.image);
                record.transform.parent = rip.transform;
                
                // Each record marker is placed once; removing the entry keeps it from showing on
                // later boards.
                UsersToShow.RemoveAt(i);
            }
        }
        
        //ספרייטים של מספר חישוקית
        if(PlatformNumber % CircleHeight == 0 && PlatformNumber < CircleHeight * 10) {
            Result.Circle = true;
            GameObject label = new GameObject("label");
            label.AddComponent<SpriteRenderer>();
            label.GetComponent<SpriteRenderer>().sortingOrder = 21;
            label.GetComponent<SpriteRenderer>().sprite = LabelSprites[theme];
            label.GetComponent<SpriteRenderer>().material.renderQueue = 0;
            label.GetComponent<SpriteRenderer>().color = Color.black;
            //הגדרת כיוון
            label.transform.parent = Result.ParentObject.transform;
            label.transform.position = new Vector3(holder.transform.position.x + (Result.Orientation ? -4.23f : 4.23f), holder.transform.position.y - 0.7f, holder.transform.position.z);
            // Scales the label to a fixed width of 517.5 pixel units regardless of the theme
            // sprite's width.
            label.transform.localScale = new Vector3(517.5f / LabelSprites[theme].rect.width, 1.5f, 1);
            label.tag = "Player";
            //הוספת לרשימה
            Result.Objects.Add(label);

            //תגית מספר החישוקית
            GameObject label2 = (GameObject)GameObject.Instantiate(GameObject.Find("circle_label"));
            //הגדרת כיוון
            label2.transform.parent = label.transform;
            label2.transform.localPosition = new Vector3(-0.2f, -0.06f, 0);
            label2.GetComponent<C_TextBox>().SortingOrder = 23;
            //כיתוב
            string text = "";
            // Only quotients 1..9 occur, because circles are limited to PlatformNumber <
            // CircleHeight*10.
            switch(PlatformNumber / CircleHeight) {
                case 1: text = "circle i"; break;
                case 2: text = "circle ii"; break;
                case 3: text = "circle iii"; break;
                case 4: text = "circle iv"; break;
                case 5: text = "circle v"; break;
                case 6: text = "circle vi"; break;
                case 7: text = "circle vii"; break;
                case 8: text = "circle viii"; break;
                case 9: text = "circle ix"; break;
            }
            label2.GetComponent<C_TextBox>().Text = text;
        }
        
        //ספרייטים לבדיקה אם השחקן בדיוק בחור
        GameObject pholder = new GameObject("hole");
        pholder.AddComponent<SpriteRenderer>();
        pholder.GetComponent<SpriteRenderer>().sortingOrder = 22;
        pholder.GetComponent<SpriteRenderer>().sprite = PerfectHole;
        pholder.GetComponent<SpriteRenderer>().material.renderQueue = 0;
        pholder.GetComponent<SpriteRenderer>().color = new Color(0.8f, 0.8f, 0.8f);
        //הגדרת כיוון
        pholder.transform.parent = Result.ParentObject.transform;
        // The perfect-hole marker sits midway between the hole and hole-end sprites, the same
        // centre CheckCollision calls c.
        pholder.transform.position = (hole.transform.position + hole2.transform.position) / 2;
        pholder.transform.localScale = new Vector3(Result.Orientation ? SpikesScale : -SpikesScale, SpikesScale, 1);
        pholder.tag = "Player";
        //שמירת האובייקט
        Result.PerfectHoleObject = pholder;

        //בדיקת קוצרות
        int Visibles = 0;
        for(int i = 0; i < Platforms.Count; i++)
            if(Platforms[i].Soul != null)
                Visibles++;
        // A star appears only on holes at least 8 wide, and only while fewer than two existing
        // boards carry one.
        if(Random.Range(0f, 1f) < DropPropability && holeEnd - holeBegin >= 8 && Visibles < 2) {
            //יצירת מידע על הקוצרת
            GameObject soul = new GameObject();
            soul.AddComponent<C_SoulController>();
            //מידע
            soul.GetComponent<C_SoulController>().Marker = GameObject.Find("marker");
            soul.transform.parent = Result.ParentObject.transform;
            soul.GetComponent<C_SoulController>().Speed = 0.1f;

            //הגדרת כיוון
            if(Result.Orientation) {
                soul.GetComponent<C_SoulController>().CurrentPosition =
                    Result.Objects[2].transform.position - Result.ParentObject.transform.position +
                    new Vector3(0.5f, 1, 0);
                    
                soul.GetComponent<C_SoulController>().SetTargetPoint(
                    Result.Objects[3].transform.position - Result.ParentObject.transform.position +
                    new Vector3(-0.5f, 1, 0));
                    
                soul.GetComponent<C_SoulController>().PointLeft = Result.Objects[2];
                soul.GetComponent<C_SoulController>().PointRight = Result.Objects[3];
            }
            else {
                soul.GetComponent<C_SoulController>().CurrentPosition =
                    Result.Objects[3].transform.position - Result.ParentObject.transform.position +
                    new Vector3(0.5f, 1, 0);
                    
                soul.GetComponent<C_SoulController>().SetTargetPoint(
                    Result.Objects[2].transform.position - Result.ParentObject.transform.position +
                    new Vector3(-0.5f, 1, 0));
                    
                soul.GetComponent<C_SoulController>().PointLeft = Result.Objects[3];
                soul.GetComponent<C_SoulController>().PointRight = Result.Objects[2];
            }
            
            //כיוון תנועה התחלתי
            soul.GetComponent<C_SoulController>().CurrentDirect = new Vector2(0, 1);
            
            //עידכון מידע
            Result.Soul = soul;
        }

        //בדיקת אפקטים דקורטיביים
        if(!GenerateGlowObjects)
            return Result;
            
        Color col = GetComponent<C_BackgroundMovement>().BackgroundColors[GetComponent<C_BackgroundMovement>().CurrentTheme];
        col.a = 1;
        
        //ספרייט אפקט לכלי
        GameObject temp_object = new GameObject("glow");
        temp_object.AddComponent<SpriteRenderer>();
        temp_object.GetComponent<SpriteRenderer>().sortingOrder = 19;
        temp_object.GetComponent<SpriteRenderer>().sprite = HolderGlowSprites[theme];
        temp_object.GetComponent<SpriteRenderer>().material.renderQueue = 0;
        temp_object.GetComponent<SpriteRenderer>().color = col;
        temp_object.transform.parent = holder.transform;
        temp_object.transform.position = position;
        // Glow objects are children of the holder, which is scaled by 1.2; dividing by 0.7 and
        // 0.84 compensates for that parent scale.
        temp_object.transform.localScale = new Vector3(1 / 0.7f, (theme == 3 ? 1 : 1.2f) / 0.7f, 1 / 0.7f);
        temp_object.tag = "Player";
        Result.GlowObjects.Add(temp_object);

        //ספרייט אפקט לקוצים הפתוחים
        int frame_spike_id = holeBegin / 2;
        int frame_spike_id2 = holeBegin - frame_spike_id - 1;
        temp_object = new GameObject("glow");
        temp_object.AddComponent<SpriteRenderer>();
        temp_object.GetComponent<SpriteRenderer>().sortingOrder = 19;
        temp_object.GetComponent<SpriteRenderer>().sprite = GlowSpikeSprites[frame_spike_id];
        temp_object.GetComponent<SpriteRenderer>().material.renderQueue = 0;
        temp_object.GetComponent<SpriteRenderer>().color = col;
        temp_object.transform.parent = holder.transform;
        temp_object.transform.position = position + new Vector3(-SpikeWidth * (frame_spike_id + 1) * (Result.Orientation ? -1 : 1), 0, 0);
        temp_object.transform.localScale = new Vector3(SpikesScale / 0.84f, SpikesScale / 0.7f, 1);
        temp_object.tag = "Player";
        Result.GlowObjects.Add(temp_object);
        
        //ספרייט אפקט לקוצים העליונים
        temp_object = new GameObject("glow");
        temp_object.AddComponent<SpriteRenderer>();
        temp_object.GetComponent<SpriteRenderer>().sortingOrder = 19;
        temp_object.GetComponent<SpriteRenderer>().sprite = GlowBorderSprites[frame_spike_id2];
        temp_object.GetComponent<SpriteRenderer>().material.renderQueue = 0;
        temp_object.GetComponent<SpriteRenderer>().color = col;
        temp_object.transform.parent = holder.transform;
        temp_object.transform.position = position + new Vector3(-SpikeWidth * (frame_spike_id + 1) * (Result.Orientation ? -1 : 1), 0, 0);
        temp_object.transform.localScale = new Vector3(SpikesScale / 0.84f, SpikesScale / 0.7f, 1);
        temp_object.tag = "Player";
        Result.GlowObjects.Add(temp_object);

        //ספרייט אפקט לחור
        temp_object = new GameObject("glow");
        temp_object.AddComponent<SpriteRenderer>();
        temp_object.GetComponent<SpriteRenderer>().sortingOrder = 19;
        // GlowHoleSprites uses width minus 3, so it is offset by one from HoleSprites.
        temp_object.GetComponent<SpriteRenderer>().sprite = GlowHoleSprites[holeEnd - holeBegin - 3];
        temp_object.GetComponent<SpriteRenderer>().material.renderQueue = 0;
        temp_object.GetComponent<SpriteRenderer>().color = col;
        temp_object.transform.parent = holder.transform;
        temp_object.transform.position = position + new Vector3(-SpikeWidth * (holeBegin + 2) * (Result.Orientation ? -1 : 1), 0, 0);
        temp_object.transform.localScale = new Vector3(SpikesScale / 0.84f, SpikesScale / 0.7f, 1);
        temp_object.tag = "Player";
        Result.GlowObjects.Add(temp_object);

        //ספרייט אפקט לקוצים הסגורים
        frame_spike_id = (length - holeEnd) / 2;
        frame_spike_id2 = length - holeEnd - frame_spike_id - 1;
        temp_object = new GameObject("glow");
        temp_object.AddComponent<SpriteRenderer>();
        temp_object.GetComponent<SpriteRenderer>().sortingOrder = 19;
        temp_object.GetComponent<SpriteRenderer>().sprite = GlowSpikeSprites[frame_spike_id];
        temp_object.GetComponent<SpriteRenderer>().material.renderQueue = 0;
        temp_object.GetComponent<SpriteRenderer>().color = col;
        temp_object.transform.parent = holder.transform;
        temp_object.transform.position = position + new Vector3(-SpikeWidth * (length - frame_spike_id + 1) * (Result.Orientation ? -1 : 1), 0, 0);
        temp_object.transform.localScale = new Vector3(-SpikesScale / 0.84f, SpikesScale / 0.7f, 1);
        temp_object.tag = "Player";
        Result.GlowObjects.Add(temp_object);

        //ספרייט אפקט לקוצים התחתונים
        temp_object = new GameObject("glow");
        temp_object.AddComponent<SpriteRenderer>();
        temp_object.GetComponent<SpriteRenderer>().sortingOrder = 19;
        temp_object.GetComponent<SpriteRenderer>().sprite = GlowBorderSprites[frame_spike_id2];
        temp_object.GetComponent<SpriteRenderer>().material.renderQueue = 0;
        temp_object.GetComponent<SpriteRenderer>().color = col;
        temp_object.transform.parent = holder.transform;
        temp_object.transform.position = position + new Vector3(-SpikeWidth * (length - frame_spike_id + 1) * (Result.Orientation ? -1 : 1), 0, 0);
        temp_object.transform.localScale = new Vector3(-SpikesScale / 0.84f, SpikesScale / 0.7f, 1);
        temp_object.tag = "Player";
        Result.GlowObjects.Add(temp_object);
        
        return Result;
    }
}
