/*
 * Starts Spine animations on track 0 and rebuilds skeleton skins from sprites. playSpine caches
 * each GameObject's animation names in the static spinename map on first use. It plays only a
 * cached name; for any other name it calls notFound and returns null. playObjSpine and playUISpine
 * skip that name check. Apply and Apply2 clone attachments from a template skin using sprites
 * loaded from Resources, then set the new skin, reset the slots and refresh the pose.
 */
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

using Spine.Unity.AttachmentTools;
/// <summary>
/// UI上的spine控制
/// </summary>
public class SpineAnimationTpey
{
    /// <summary>
    /// Entries are added but never removed in this class. An object's name list is therefore fixed
    /// after its first playSpine call, and destroyed objects stay as keys.
    /// </summary>
    public static System.Collections.Generic.Dictionary<GameObject, List<string>> spinename = new Dictionary<GameObject, List<string>>();
    /// <summary>
    /// 避免报错方法
    /// </summary>
    /// <param name="g"></param>
    /// <param name="spineName"></param>
    /// <returns></returns>
    public static TrackEntry playSpine(GameObject g, string spineName, bool loop, playerspine notFound)
    {
        if (spinename.ContainsKey(g))
        {

            if (spinename[g].Contains(spineName))
            {
                SkeletonAnimation skeletonAnim = g.GetComponent<SkeletonAnimation>();
                // ClearTracks stops every track before track 0 is set, and the loop flag is also
                // copied onto the component.
                skeletonAnim.AnimationState.ClearTracks();
                var entry = skeletonAnim.AnimationState.SetAnimation(0, spineName, loop);
                skeletonAnim.loop = loop;
                return entry;
            }
            else
            {
               
                if (notFound != null)
                {
                    notFound();
                }
            }

        }
        else
        {
            List<string> animationNames = new List<string>();
            // On the first call for an object, every animation name in its skeleton data is read.
            // The object must have a SkeletonAnimation component.
            for (int i = 0; i < g.GetComponent<SkeletonAnimation>().skeleton.Data.Animations.Count; i++)
            {

                animationNames.Add(g.GetComponent<SkeletonAnimation>().skeleton.Data.Animations.Items[i].Name);

            }
            spinename.Add(g, animationNames);
            if (spinename[g].Contains(spineName))
            {
                SkeletonAnimation skeletonAnim = g.GetComponent<SkeletonAnimation>();
                skeletonAnim.AnimationState.ClearTracks();
                var entry = skeletonAnim.AnimationState.SetAnimation(0, spineName, loop);
                skeletonAnim.loop = loop;
                return entry;
            }
            else
            {
                
                if (notFound != null)
                {
                    notFound();
                }
            }
        }

        // Null comes back whenever the name is missing, so callers must check the entry.
        return null;
    }
    /// <summary>
    /// This is the callback type for notFound, which may be null.
    /// </summary>
    public delegate void playerspine();
    /// <summary>
    /// 物体播放spine，不用循环播放
    /// </summary>
    /// <param name="g"></param>
    /// <param name="spine"></param>
    public static TrackEntry playObjSpine(GameObject g, string spineName, bool loop ,float time)
    {
        SkeletonAnimation skeletonAnim = g.GetComponent<SkeletonAnimation>();
        // Unlike playSpine, the name is not checked against the cache. timeScale is set to time,
        // so 2 plays at double speed.
        skeletonAnim.AnimationState.ClearTracks();
        var entry = skeletonAnim.AnimationState.SetAnimation(0, spineName, loop);
        skeletonAnim.loop = loop;
        skeletonAnim.timeScale = time;
        return entry;
    }
    /// <summary>
    /// UI播放spine，不用循环播放
    /// </summary>
    /// <param name="g"></param>
    /// <param name="spine"></param>
    public static TrackEntry playUISpine(GameObject g, string spineName, bool loop)
    {
        // No tracks are cleared here. startingLoop is set and timeScale goes back to 1, which
        // drops any speed set earlier by the four-argument overload.
        TrackEntry entry = g.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, spineName, loop);
        g.GetComponent<SkeletonGraphic>().startingLoop = loop;
        g.GetComponent<SkeletonGraphic>().timeScale = 1;
        return entry;
    }
    /// <summary>
    /// UI播放spine，不用循环播放
    /// </summary>
    /// <param name="g"></param>
    /// <param name="spine"></param>
    public static TrackEntry playUISpine(Transform g, string spineName, bool loop)
    {

        // This overload does the same work as the GameObject one, but for a Transform.
        TrackEntry entry =g.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, spineName, loop);
        g.GetComponent<SkeletonGraphic>().startingLoop = loop;
        g.GetComponent<SkeletonGraphic>().timeScale = 1;

        return entry;
    }
    /// <summary>
    /// UI播放spine，不用循环播放,可选速率
    /// </summary>
    /// <param name="g"></param>
    /// <param name="spine"></param>
    public static TrackEntry playUISpine(Transform g, string spineName, bool loop, float animatorSpeed)
    {

        TrackEntry entry = g.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, spineName, loop);
        g.GetComponent<SkeletonGraphic>().startingLoop = loop;
        // The speed here comes from animatorSpeed instead of being reset to 1.
        g.GetComponent<SkeletonGraphic>().timeScale = animatorSpeed;
        return entry;
    }



    /// <summary>
    /// 皮肤1
    /// </summary>
    /// <param name="g"></param>
    /// <param name="spriteUrl"></param>
    /// <param name="skeleton"></param>
    /// <param name="skeletonAnimation"></param>
    /// <param name="visorSlot"></param>
    /// <param name="visorKey"></param>
    /// <param name="templateAttachmentsSkin"></param>
    public void Apply(GameObject g, List<string> spriteUrl, Skeleton skeleton, SkeletonAnimation skeletonAnimation, List<string> visorSlot, List<string> visorKey, string templateAttachmentsSkin)
    {
        // A new skin is built on each call, so it holds only the attachments listed this time.
        var visorTintedOutlineSkin = new Skin("custom skin");

        var visorSkin = skeleton.Data.FindSkin(templateAttachmentsSkin);
        for (int i = 0; i < spriteUrl.Count; i++)
        {
            Debug.Log("Image/spineToolImage/" + spriteUrl[i]);
            // spriteUrl, visorSlot and visorKey are read as parallel lists with the same index, so
            // the last two must be at least as long as spriteUrl.
            var newimg = UnityEngine.Object.Instantiate(Resources.Load<Sprite>("Image/10001/" + spriteUrl[i]));
            int slotIndex = skeleton.FindSlotIndex(visorSlot[i]);
            // The template attachment is looked up by slot index and key in the skin named by
            // templateAttachmentsSkin.
            var sourceAttachment = visorSkin.GetAttachment(slotIndex, visorKey[i]);
            var material = g.GetComponent<MeshRenderer>().material;
            // The clone takes the new sprite and this object's MeshRenderer material, with
            // premultiplied alpha.
            Attachment attachment = sourceAttachment.GetRemappedClone(newimg, material, premultiplyAlpha: true);


            visorTintedOutlineSkin.SetAttachment(slotIndex, visorKey[i], attachment);
        }


        //游戏物体换装
        skeleton.SetSkin(visorTintedOutlineSkin);

        // Resetting slots to the setup pose makes them pick up the new attachments, and Update(0f)
        // applies them without moving time forward.
        skeleton.SetSlotsToSetupPose();

        skeletonAnimation.Update(0f);
        //还需要删除原来使用的图片
        Resources.UnloadUnusedAssets();
    }

    //  皮肤2--使用这个
    Skin customSkin = new Skin("custom skin");
    /// <summary>
    /// Apply2 reuses the customSkin field, so attachments from earlier calls stay unless a call
    /// replaces the same slot and key.
    /// </summary>
    public void Apply2(GameObject g, List<string> spriteUrl, Skeleton skeleton, SkeletonAnimation skeletonAnimation, List<string> visorSlot, List<string> visorKey, string templateAttachmentsSkin)
    {
        var visorSkin = skeleton.Data.FindSkin(templateAttachmentsSkin);

        for (int i = 0; i < spriteUrl.Count; i++)
        {
            Debug.Log("Image/spineToolImage/" + spriteUrl[i]);

            var newimg = UnityEngine.Object.Instantiate(Resources.Load<Sprite>("Image/10001/" + spriteUrl[i]));
            int slotIndex = skeleton.FindSlotIndex(visorSlot[i]);
            var sourceAttachment = visorSkin.GetAttachment(slotIndex, visorKey[i]);//这里得到图片
            var material = g.GetComponent<MeshRenderer>().material;
         
            // The cloning works as in Apply, but with two extra true flags passed to
            // GetRemappedClone.
            Attachment attachment = sourceAttachment.GetRemappedClone(newimg, material, true, true, true);

           

           
            customSkin.SetAttachment(slotIndex, visorKey[i], attachment);
        }
        //换衣服用到新的皮肤
        skeleton.SetSkin(customSkin);
       
        
        skeleton.SetSlotsToSetupPose();

        skeletonAnimation.Update(0f);
        //还需要删除原来使用的图片
        Resources.UnloadUnusedAssets();
    }
}
