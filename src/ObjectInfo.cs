/*
 * Shows an item tooltip box. Start collects the child texts, background and trash icon. SetInfo
 * fills the texts, grows the background to fit them and places the box beside the given position,
 * kept inside the camera view. CheckTrashBtn then tests a click against the trash icon that
 * SetInfo shows or hides. SetInfo uses references taken in Start, so Start must have run first.
 */
using UnityEngine;

public class ObjectInfo : MonoBehaviour
{
    private GameObject TitreTxt;
    private GameObject MainTxt;
    private GameObject RestrictTxt;
    private GameObject SpecialTxt;
    private GameObject PriceTxt;
    private GameObject Fond;
    private GameObject Trash;

    private Vector3 InitSize;
    private Bounds Stage;

    private void Start()
    {
        //Camera
        Camera cam = Camera.main;
        float height = 2f * cam.orthographicSize;
        float width = height * cam.aspect;

        //Stage
        Stage = new Bounds(Vector3.zero, new Vector3(width, height));

        //Info Box
        Fond = GameObject.Find(name + "/Fond");
        // Background size at its starting scale, the reference for turning a wanted width and
        // height into a scale factor.
        InitSize = Fond.GetComponent<Renderer>().bounds.size;

        //Trash
        Trash = GameObject.Find(name + "/Trash");
        // Hidden until a SetInfo call asks for it.
        Trash.SetActive(false);

        //Titre
        TitreTxt = GameObject.Find(name + "/TitreTxt");
        // Every text goes to the "Menus" sorting layer at order 22 so all of them render together
        // on that layer.
        TitreTxt.GetComponent<Renderer>().sortingLayerName = "Menus";
        TitreTxt.GetComponent<Renderer>().sortingOrder = 22;

        //Restrict
        RestrictTxt = GameObject.Find(name + "/RestrictTxt");
        RestrictTxt.GetComponent<Renderer>().sortingLayerName = "Menus";
        RestrictTxt.GetComponent<Renderer>().sortingOrder = 22;

        //Main
        MainTxt = GameObject.Find(name + "/MainTxt");
        MainTxt.GetComponent<Renderer>().sortingLayerName = "Menus";
        MainTxt.GetComponent<Renderer>().sortingOrder = 22;

        //Speciale
        SpecialTxt = GameObject.Find(name + "/SpecialTxt");
        SpecialTxt.GetComponent<Renderer>().sortingLayerName = "Menus";
        SpecialTxt.GetComponent<Renderer>().sortingOrder = 22;

        //Price
        PriceTxt = GameObject.Find(name + "/PriceTxt");
        PriceTxt.GetComponent<Renderer>().sortingLayerName = "Menus";
        PriceTxt.GetComponent<Renderer>().sortingOrder = 22;
    }

    public void SetInfo(string Titre, string Main, string Type, string Speciale, int Price, Vector3 Position, bool TrashBtn)
    {
        float Largeur = 0.0f;
        float Hauteur = 0.20f;

        //Titre
        TitreTxt.GetComponent<TextMesh>().text = Titre;

        //Main
        MainTxt.GetComponent<TextMesh>().text = Main;

        //Speciale
        SpecialTxt.GetComponent<TextMesh>().text = Speciale;

        //Price
        PriceTxt.GetComponent<TextMesh>().text = Price.ToString();

        //Classe restrict text
        if (Type == "Sword" || Type == "Axe" || Type == "Shield")
            RestrictTxt.GetComponent<TextMesh>().text = "Warrior only";
        else if (Type == "Bow")
            RestrictTxt.GetComponent<TextMesh>().text = "Archer only";
        else if (Type == "Staff")
            RestrictTxt.GetComponent<TextMesh>().text = "Wizard only";
        else
            RestrictTxt.GetComponent<TextMesh>().text = string.Empty;

        //Get adapted size
        Vector3 rendTitre = TitreTxt.GetComponent<Renderer>().bounds.size;
        Vector3 rendMain = MainTxt.GetComponent<Renderer>().bounds.size;
        Vector3 rendSpeci = SpecialTxt.GetComponent<Renderer>().bounds.size;

        Largeur = Mathf.Max(Largeur, rendTitre.x);
        Largeur = Mathf.Max(Largeur, rendMain.x);
        Largeur = Mathf.Max(Largeur, rendSpeci.x);
        // Width is the widest text plus a 0.2 margin. Height adds fixed gaps around the title and
        // main text, and the special line only when it is not empty. For example, a title of 1.0
        // by 0.2, a main text of 1.5 by 0.4 and no special text give a width of 1.7 and a height
        // of 0.2+0.2+0.2+0.4+0.3 = 1.3.
        Largeur += 0.2f;
        Hauteur += rendTitre.y + 0.20f;
        Hauteur += rendMain.y + 0.30f;
        if (Speciale != string.Empty)
            Hauteur += rendSpeci.y;

        //Tiens a jour la position du texte du prix
        PriceTxt.transform.localPosition = new Vector3(0, -Hauteur + 0.20f);

        //Poubelle
        if (TrashBtn)
        {
            Trash.SetActive(true);
            // Placed near the bottom-right corner: for a box of 1.7 by 1.3 it lands at (0.75,
            // -1.2).
            Trash.transform.localPosition = new Vector3(Largeur/2f - 0.10f, -Hauteur + 0.10f);
        }
        else
            Trash.SetActive(false);

        //Set the scale to fit the text
        Fond.transform.localScale = new Vector3(Largeur / InitSize.x, Hauteur / InitSize.y);

        //Calcul la position de la boite
        Vector3 Siz = Fond.GetComponent<Renderer>().bounds.size;
        Vector3 newPos;
        if (name == "EquippedInfo") //Boite a gauche de l'objet
            newPos = new Vector3(Position.x - Siz.x / 2f - 0.26f, Position.y);
        else //Boite a droite de l'objet
            newPos = new Vector3(Position.x + Siz.x / 2f + 0.10f, Position.y - 0.1f);

        // The checks treat newPos.y as the top edge and newPos.x as the centre.
        if (newPos.x - Siz.x / 2f < Stage.min.x)
            newPos.x = Stage.min.x + Siz.x / 2f;
        if (newPos.y - Siz.y < Stage.min.y)
            newPos.y = Stage.min.y + Siz.y;
        if (newPos.x + Siz.x / 2f > Stage.max.x)
            newPos.x = Stage.max.x - Siz.x / 2f;
        // The right-edge and top-edge checks come last, so a box wider or taller than the view
        // keeps its right side and its top on screen.
        if (newPos.y > Stage.max.y)
            newPos.y = Stage.max.y;

        //Set the position
        transform.position = newPos;
    }

    /// <summary>
    /// Hit test of the cursor against a 0.16 by 0.2 area around the trash icon, while it is shown,
    /// using the same camera depth as the menus.
    /// </summary>
    public bool CheckTrashBtn()
    {
        bool Clicked = false;
        Vector3 mousePos = Input.mousePosition;
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, 10.0f));

        // World position of the icon, so the hit area follows the box wherever SetInfo moved it.
        float X = Trash.transform.position.x;
        float Y = Trash.transform.position.y;

        if (Trash.activeInHierarchy && worldPos.x > X - 0.08f && worldPos.x < X + 0.08f && worldPos.y > Y - 0.10f && worldPos.y < Y + 0.10f)
            Clicked = true;

        return Clicked;
    }
}
