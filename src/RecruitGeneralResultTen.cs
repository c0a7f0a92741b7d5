using System.Collections.Generic;
using UnityEngine;
using System;

public class RecruitGeneralResultTen : MonoBehaviour {

    public System.Action
        animStopCallback,
        animStepStopCallback;

    private List<GeneralVO> _generals;

    private System.Action<GeneralVO> _generalClickHandler;

    private GachaVO.GachaEventType _gachaType;

    /// <summary>
    /// 애니메이션으로 움직이는 장군의 GO
    /// </summary>
    public GeneralIcon animationedGeneral;

    /// <summary>
    /// 그룹화시킨 한장군 GO들의 부모
    /// </summary>
    public GameObject smallIconRoot;

    /// <summary>
    /// 보너스면 오른쪽 위에 뜨는 깃발 GO
    /// </summary>
    public GameObject BonusFlag;

    /// <summary>
    /// 한장군이 뒷면에서 날라다닐때 보이는 파티클 GO
    /// </summary>
    public GameObject backGlow;

    /// <summary>
    /// 최종적으로 나올 그룹화시킨 장군 GO들
    /// smallIconRoot의 직계 자식으로 있다.
    /// </summary>
    public GameObject[] generalIcons;

    /// <summary>
    /// 그룹화시킬 때 사용되는 일반장군 GO prefab
    /// </summary>
    public GameObject normalGeneralTemplate;

    /// <summary>
    /// 복사가 될 일반장군 GO의 왼쪽 위 local pos
    /// </summary>
    public Vector2 leftTop;

    /// <summary>
    /// 복사가 될 일반장군 GO의 padding
    /// </summary>
    public Vector2 padding;

    /// <summary>
    /// PlayOneStep으로 나올 다음 장군
    /// </summary>
    public int index;

    /// <summary>
    /// smallIconRoot의 자식 GO를 삭제한다.
    /// </summary>
	public void ClearSmallIcon()
    {
        List<GameObject> childrenGObject = new List<GameObject>();
        foreach (Transform child in smallIconRoot.transform)
        {
            childrenGObject.Add(child.gameObject);
        }

        childrenGObject.ForEach(child => GameObject.Destroy(child));
    }

    /// <summary>
    /// 뒷면에 뜨는 파티클 출력
    /// </summary>
    private void PlayBackGlow()
    {
        ParticleSystem[] plist = backGlow.GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem particle in plist)
        {
            particle.Play();
        }
    }

    /// <summary>
    /// One step 만큼 애니메이션을 실행한다.(한장군 등장 애니메이션)
    /// </summary>
    public void PlayOneStep()
    {
        // There is no bounds check here, so index must be below _generals.Count.
        animationedGeneral.SetData(_generals[index], GeneralIcon.Type.Image, false);

        //애니메이션을 처음으로
        animation[animation.clip.name].time = 0;
        animation.Play(animation.clip.name);
        index++;
    }

    public void PlayAllStep()
    {

        // With a null or empty list nothing plays, no icons are built and animStopCallback never
        // fires.
        if (_generals == null || index >= _generals.Count) { return; }

        PlayOneStep();

        // The callback runs at the end of each step animation and chains the reveal: each end
        // queues the next step after 0.5 s, and after the last recruit it queues ShowSmallIcons.
        // Assigning replaces any earlier handler.
        GetComponent<AnimationCallback>().callbackhandler = () =>
        {
            PlayBackGlow();
            GeneralDialog.PlaySound("general_gacha_hit");

            //10명의 장군이 한장군씩 나오는 애니메이션이 끝난 뒤 호출할 핸들러
            if (index < _generals.Count)
            {
                // Invoke looks methods up by name, so renaming PlayOneStep or ShowSmallIcons
                // silently stops the sequence.
                this.Invoke("PlayOneStep", 0.5f);
            }
            else
            {
                this.Invoke("ShowSmallIcons", 0.5f);
            }
        };
    }

    private void ShowSmallIcons()
    {
        animation.Stop();
        animationedGeneral.gameObject.SetActive(false);

        SetTenGeneralIcon(_generals, _generalClickHandler);

        if (animStopCallback != null)
        {
            animStopCallback();
        }
    }

    /// <summary>
    /// 프로토콜 받아오는거 같은 setdata다.
    /// 순서대로 generals에 10명의 장군이 항상 있음을 유의
    /// </summary>
    /// <param name="generals"> 받아온 장군 리스트</param>
    /// <param name="gachaType"> 가챠 타입. Free가 아니면 보너스 깃발이 표시된다.</param>
    /// <param name="generalClickHandler"> 장군 아이콘 클릭 시 호출할 핸들러</param>
    /// 
    /// 보너스 조건은 생각해보니 여기에 들어갈 필요가 전혀 없다.
    /// 이 스크립트는 에니메이션을 실행시킬 뿐이고
    /// 10명의 장군을 받아와서 animation을 플레이한 뒤, 10개의 icon으로 만들방식으로 커스터마이징된 gameObject여야 한다.
    /// 10명의 장군이 담겨있는 리스트를 얻었기 때문에, 안에 caller가 넘겨준 장군들로 만들기만 하면 된다.
    /// 보너스를 실행해서 14명의 장군을 받아와도, Setdata로 14의 장군을 받아오면 된다.(조건은 호출전혀야 함으로)
    public void SetData(List<GeneralVO> generals, GachaVO.GachaEventType gachaType, Action<GeneralVO> generalClickHandler = null)
    {
        _generals = generals;

        _generalClickHandler = generalClickHandler;

        _gachaType = gachaType;

        normalGeneralTemplate.SetActive(false);
        BonusFlag.SetActive(false);

        // Resetting index makes a repeated SetData start again from the first recruit.
        index = 0;

        animationedGeneral.gameObject.SetActive(true);

        PlayAllStep();
    }

    private void SetTenGeneralIcon(List<GeneralVO> generals, Action<GeneralVO> generalClickHandler)
    {
        //이전에 만들어진 한장군 뭉탱이(10명) GO를 삭제
        if (generalIcons != null)
        {
            foreach (var icon in generalIcons)
            {
                if (icon != null) { NGUITools.Destroy(icon); }
            }
        }

        // The template is switched on only while copying so the copies start active, then switched
        // off again below.
        normalGeneralTemplate.SetActive(true);

        generalIcons = new GameObject[generals.Count];

        for (int i = 0; i < generals.Count; i++)
        {
            GeneralVO general = generals[i];
            GameObject go = NGUITools.AddChild(smallIconRoot, normalGeneralTemplate);
            generalIcons[i] = go;

            // The template must have an "effect" child. It is shown for quality 3 and above.
            go.transform.Find("effect").gameObject.SetActive(general.quality >=3);
            GeneralIcon generalIcon = go.GetComponent<GeneralIcon>();
            generalIcon.SetData(general, GeneralIcon.Type.Icon, false);
            generalIcon.GeneralClickHandler = generalClickHandler;

            //setparent시에 localscale, pos가 변하므로, setparent 다음 줄에서 돌려줘야함
            go.transform.localScale = Vector3.one;

            // This needs children named GeneralPoint0 up to GeneralPoint(Count-1); for example, 14
            // recruits need GeneralPoint0 to GeneralPoint13. A missing one throws.
            go.transform.localPosition = transform.Find("GeneralPoint"+i).localPosition;
        }

        smallIconRoot.animation.Play();
		
        // Every type other than Free shows the bonus flag.
        if (_gachaType == GachaVO.GachaEventType.Free)
        {
            BonusFlag.SetActive(false);
        }
        else
        {
            BonusFlag.SetActive(true);
        }

        normalGeneralTemplate.SetActive(false);
    }


}
