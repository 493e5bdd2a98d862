using UnityEngine;

/// <summary>
/// Shop tooltip that sizes its background around the item texts, shows Buy, Sell or Expensive, and
/// keeps itself inside the camera view.
/// </summary>
public class ArticleInfo : MonoBehaviour
{
    private GameObject TitreTxt;
    private GameObject MainTxt;
    private GameObject RestrictTxt;
    private GameObject SpecialTxt;
    private GameObject PriceTxt;
    private GameObject Fond;
    private GameObject Buy;
    private GameObject Sell;
    private GameObject Expensive;
    private Vector3 InitSize;
    private Bounds Stage;

    // Use this for initialization
    void Start()
    {
        //To see the borders of the game.
        Camera cam = Camera.main;
        float height = 2f * cam.orthographicSize;
        float width = height * cam.aspect;
        // The bounds are centred on the world origin, so the clamping in SetInfo assumes the
        // camera looks at (0,0).
        Stage = new Bounds(Vector3.zero, new Vector3(width, height));

        //Getting all the references.
        Fond = GameObject.Find(this.name + "/Fond");
        // This is the background size at its starting scale, and later scaling divides by it to
        // reach a target world size.
        InitSize = Fond.GetComponent<Renderer>().bounds.size;
        Sell = GameObject.Find(this.name + "/Sell");
        // Moving a button to (10,10) parks it outside the view, which is how this class hides a
        // button without disabling it.
        Sell.transform.position = new Vector3(10f, 10f);
        Buy = GameObject.Find(this.name + "/Buy");
        Buy.transform.position = new Vector3(10f, 10f);
        Expensive = GameObject.Find(this.name + "/Expensive");
        Expensive.transform.position = new Vector3(10f, 10f);

        //Puts the infos over the fond.
        //We call funcions like this, because it s the only way I found to display elements over sprites.
        TitreTxt = GameObject.Find(this.name + "/TitreTxt");
        // Sorting order 22 on the Menus layer draws the texts above the background sprite.
        TitreTxt.GetComponent<Renderer>().sortingLayerName = "Menus";
        TitreTxt.GetComponent<Renderer>().sortingOrder = 22;

        RestrictTxt = GameObject.Find(this.name + "/RestrictTxt");
        RestrictTxt.GetComponent<Renderer>().sortingLayerName = "Menus";
        RestrictTxt.GetComponent<Renderer>().sortingOrder = 22;

        MainTxt = GameObject.Find(this.name + "/MainTxt");
        MainTxt.GetComponent<Renderer>().sortingLayerName = "Menus";
        MainTxt.GetComponent<Renderer>().sortingOrder = 22;

        SpecialTxt = GameObject.Find(this.name + "/SpecialTxt");
        SpecialTxt.GetComponent<Renderer>().sortingLayerName = "Menus";
        SpecialTxt.GetComponent<Renderer>().sortingOrder = 22;

        PriceTxt = GameObject.Find(this.name + "/PriceTxt");
        PriceTxt.GetComponent<Renderer>().sortingLayerName = "Menus";
        PriceTxt.GetComponent<Renderer>().sortingOrder = 22;
    }

    //Sets the infos.
    public void SetInfo(Dropped Article, Vector3 Position, bool BuyBtn)
    {
        // The height starts at 0.2 as top padding.
        float finalWidth = 0f;
        float finalHeight = 0.2f;
        string titre, main, special, type;
        int price = Article.GetPrice();
        int gold = GlobalVars.Sprite.GetGold();

        titre = Article.GetTitre();
        main = Article.GetMain();
        special = Article.GetSpecial();
        type = Article.Type;

        //Puts the texts.
        TitreTxt.GetComponent<TextMesh>().text = titre;
        MainTxt.GetComponent<TextMesh>().text = main;
        SpecialTxt.GetComponent<TextMesh>().text = special;

        // RestrictTxt is set but not measured, so its length does not change the background size.
        if (type == "Sword" || type == "Axe" || type == "Shield")
            RestrictTxt.GetComponent<TextMesh>().text = "Warrior only";
        else if (type == "Bow")
            RestrictTxt.GetComponent<TextMesh>().text = "Archer only";
        else if (type == "Staff")
            RestrictTxt.GetComponent<TextMesh>().text = "Wizard only";
        else
            RestrictTxt.GetComponent<TextMesh>().text = string.Empty;

        //We are getting the size of each text to know how big the fond must be.
        //Also need some padding.
        Vector3 SizeTi = TitreTxt.GetComponent<Renderer>().bounds.size;
        Vector3 SizeMa = MainTxt.GetComponent<Renderer>().bounds.size;
        Vector3 SizeSp = SpecialTxt.GetComponent<Renderer>().bounds.size;

        finalWidth = Mathf.Max(finalWidth, SizeTi.x);
        finalWidth = Mathf.Max(finalWidth, SizeMa.x);
        finalWidth = Mathf.Max(finalWidth, SizeSp.x);
        finalWidth += 0.2f;

        // Example: title 0.3 high and main 0.5 high give 0.2 + 0.3 + 0.2 + 0.5 + 0.3 = 1.5 before
        // any special text.
        finalHeight = finalHeight + SizeTi.y + 0.2f;
        finalHeight = finalHeight + SizeMa.y + 0.3f;
        if (special != string.Empty)
            finalHeight = finalHeight + SizeSp.y;

        //If BuyBtn is true, we want to display the selling and the buying, so it's the sanctuary.
        if (BuyBtn)
        {
            // A stored price of 5 is shown as 50 in the buy view, and the gold check below uses
            // the multiplied value.
            price = price * 10;     //Buying price is 10 time superior to the selling price.
            // A full inventory hides both Buy and Expensive, so nothing is offered even when the
            // player could afford the item.
            if (GlobalVars.Inventory.IsFull())
            {
                Buy.transform.localPosition = new Vector3(10f, 10f);
                Expensive.transform.localPosition = new Vector3(10f, 10f);
            }
            else if (price > gold)
            {
                Buy.transform.localPosition = new Vector3(10f, 10f);

                // The button sits right of centre near the bottom edge, since the box hangs
                // downward from its origin.
                Expensive.transform.localPosition = new Vector3(finalWidth / 2 - 0.15f, -finalHeight + 0.1f);
            }
            else
            {
                Buy.transform.localPosition = new Vector3(finalWidth / 2 - 0.15f, -finalHeight + 0.1f);
                Expensive.transform.localPosition = new Vector3(10f, 10f);
            }
            Sell.transform.localPosition = new Vector3(10f, 10f);
        }
        else
        {
            Sell.transform.localPosition = new Vector3(finalWidth / 2 - 0.15f, -finalHeight + 0.1f);
            Buy.transform.localPosition = new Vector3(10f, 10f);
            Expensive.transform.localPosition = new Vector3(10f, 10f);
        }

        // The price is written after the branch so the buy view shows the multiplied price and the
        // sell view the base price.
        PriceTxt.transform.localPosition = new Vector3(0, -finalHeight + 0.2f);
        PriceTxt.GetComponent<TextMesh>().text = price.ToString();

        //Change the fond scale to have a good size arround the texts.
        Fond.transform.localScale = new Vector3(finalWidth / InitSize.x, finalHeight / InitSize.y);

        //The infos box must appear near the mouse click but not out of screen.
        Vector3 FondSize = Fond.GetComponent<Renderer>().bounds.size;
        // The box is placed to the right of the click, its centre half a width away, with its top
        // 0.1 below the click.
        Vector3 tmpPos = new Vector3(Position.x + FondSize.x / 2 + 0.1f, Position.y - 0.1f);

        // The left test uses the centre, not the left edge, so up to half the box can still pass
        // the left border.
        if (tmpPos.x < Stage.min.x)
            tmpPos.x = Stage.min.x;
        // The box extends downward from its position, so the bottom edge is the position minus the
        // full height.
        if ((tmpPos.y - FondSize.y) < Stage.min.y)
            tmpPos.y = Stage.min.y + FondSize.y;

        if ((tmpPos.x + FondSize.x / 2) > Stage.max.x)
            tmpPos.x = Stage.max.x - FondSize.x / 2;
        if (tmpPos.y > Stage.max.y)
            tmpPos.y = Stage.max.y;
        transform.position = tmpPos;
    }

    //Check if the player clicks on the selling button
    public bool CheckSellBtn()
    {
        bool isClicked = false;
        Vector3 mouse = Input.mousePosition;
        // The z of 10 sets the depth for ScreenToWorldPoint; with an orthographic camera it does
        // not change x or y.
        Vector3 point = Camera.main.ScreenToWorldPoint(new Vector3(mouse.x, mouse.y, 10f));

        float sellX = Sell.transform.position.x;
        float sellY = Sell.transform.position.y;

        // The hit area is 0.34 wide and 0.18 high around the centre, so a button parked at (10,10)
        // is never hit inside the view.
        if (point.x > (sellX - 0.17f) && point.x < (sellX + 0.17f) && point.y > (sellY - 0.09f) && point.y < (sellY + 0.09f))
            isClicked = true;
        return isClicked;
    }

    //Check if the player clicks on the buying button
    public bool CheckBuyBtn()
    {
        bool isClicked = false;
        Vector3 mouse = Input.mousePosition;
        Vector3 point = Camera.main.ScreenToWorldPoint(new Vector3(mouse.x, mouse.y, 10f));

        float buyX = Buy.transform.position.x;
        float buyY = Buy.transform.position.y;

        if (point.x > (buyX - 0.17f) && point.x < (buyX + 0.17f) && point.y > (buyY - 0.09f) && point.y < (buyY + 0.09f))
            isClicked = true;
        return isClicked;
    }
}
