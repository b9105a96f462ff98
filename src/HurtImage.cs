/*
 * Floating damage number drawn with a TextMesh. Show places it above the enemy and sets its text,
 * color and font size by whether the hit was deadly. It then runs a DOTween sequence that jumps
 * the text sideways while scaling it up, and destroys the object when the jump ends. Update copies
 * the main camera's rotation each frame so the text faces the view.
 */
using UnityEngine;
using DG.Tweening;
public class HurtImage : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.eulerAngles = Camera.main.transform.eulerAngles;

    }
    public void Show(Transform enemy,float hurtNum,bool isDeadly,bool isBigZombie)
    {
        // The text starts 1.5 units above the enemy's pivot, or 6 units for a big zombie.
        Vector3 pos = new Vector3(enemy.position.x, enemy.position.y + 1.5f, enemy.position.z);
        if (isBigZombie)
        {
            pos = new Vector3(enemy.position.x, enemy.position.y + 6f, enemy.position.z);
        }
        transform.position = pos;
        TextMesh textMesh = GetComponent<TextMesh>();
        // The float is formatted by its default string conversion, so 12.5 is shown as "12.5".
        textMesh.text = hurtNum + "";
        if (isDeadly)
        {
            textMesh.color = new Color(255,0f,0f);
        }
        else
        {
            textMesh.color = new Color(255f, 255f, 255f);
        }

        // A deadly hit drifts by -10 to 9, giving -1.0 to 0.9 units after the division below. A
        // normal hit drifts by 15 to 24 with a random sign, giving 1.5 to 2.4 units to either
        // side.
        int rand = 0;
        if (isDeadly)
        {
            rand = UnityEngine.Random.Range(-10, 10);
            textMesh.fontSize = 50;
        }
        else
        {
            textMesh.fontSize = 30;
            rand = UnityEngine.Random.Range(15, 25);
            if(UnityEngine.Random.Range(0, 2) == 0)
            {
                rand *= -1;
            }
        }
        // Dividing by 10 turns rand into a sideways offset in local units.
        Vector3 targetPos = new Vector3(this.transform.localPosition.x + rand / 10f, this.transform.localPosition.y, this.transform.localPosition.z);
        float height = 1;
        if (isDeadly)
        {
            height = 2;
            // A deadly hit also rises 1.5 units and jumps twice as high.
            targetPos = new Vector3(this.transform.localPosition.x + rand / 10f, this.transform.localPosition.y + 1.5f, this.transform.localPosition.z);
        }
        Sequence mySequence = DOTween.Sequence();
        // The object destroys itself when the 0.8 s jump completes.
        mySequence.Append(transform.DOJump(targetPos, height, 1, 0.8f).SetEase(Ease.Linear).OnComplete(delegate ()
        {
            Destroy(transform.gameObject);
        }));
        // The scale starts at 0.1 and grows over the same 0.8 s in parallel with the jump, because
        // it is inserted at time 0.
        transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        if (isDeadly)
        {
            mySequence.Insert(0,transform.DOScale(new Vector3(0.4f, 0.4f, 0.4f), 0.8f));
        }
        else
        {
            mySequence.Insert(0,transform.DOScale(new Vector3(0.3f, 0.3f, 0.3f), 0.8f));
        }
    }
}
