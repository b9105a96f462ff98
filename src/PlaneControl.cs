using System.Collections;
using Assets;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// The supply plane: it flies over the field and drops the next of the three drop ids that
/// WaveControl picked when Play was pressed, as an item carrying DropItemControl. PlaneBoom is
/// the air strike that hurts every zombie in play.
/// </summary>
public class PlaneControl : MonoBehaviour
{
    private const float FlyTime = 4f;
    private const float FallTime = 3f;
    private const float Height = 15f;
    private const float DropDistance = 15f;

    private static int[] nextDropIds;
    private static int nextDropIndex;

    public static void SetNextDropIds(int[] ids)
    {
        nextDropIds = ids;
        nextDropIndex = 0;
    }

    public static PlaneControl CreatePlane()
    {
        Transform cam = Camera.main.transform;
        Vector3 over = cam.position + cam.forward * DropDistance;
        over.y = Height;
        GameObject plane = new GameObject("Plane");
        plane.transform.position = over - cam.right * DropDistance;
        plane.transform.DOMove(over + cam.right * DropDistance, FlyTime).SetEase(Ease.Linear).OnComplete(delegate ()
        {
            Destroy(plane);
        });
        return plane.AddComponent<PlaneControl>();
    }

    public void GiveItem()
    {
        if (nextDropIds == null || nextDropIds.Length == 0)
        {
            return;
        }
        int id = nextDropIds[nextDropIndex % nextDropIds.Length];
        nextDropIndex++;
        StartCoroutine(DropItem(id));
    }

    // The bomb drop 10000 is the "Prop_04" item, which DropItemControl tags as a thrown item.
    private IEnumerator DropItem(int id)
    {
        yield return new WaitForSeconds(FlyTime / 2);
        GameObject item = Instantiate(Resources.Load(id == 10000 ? "props/Prop_04" : "props/Prop_03")) as GameObject;
        item.transform.position = transform.position;
        item.GetComponent<DropItemControl>().SetItemId(id);
        item.transform.DOMoveY(0, FallTime).SetEase(Ease.Linear);
    }

    public static void PlaneBoom()
    {
        int atk = 500 + 100 * GameDataManager.Instance.Level;
        for (int i = 1; i <= 3; i++)
        {
            foreach (Transform child in GameObject.Find("zombiePanel/Wave" + i).transform)
            {
                SZombie zombie = child.GetComponentInChildren<SZombie>();
                if (zombie != null)
                {
                    zombie.GetComponentInChildren<SZombieMuscle>().Hurt(atk, true);
                }
            }
        }
    }
}
