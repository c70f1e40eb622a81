/*
 * Turns an object toward its direction of travel, measured from its position change since the last
 * frame, and in MMO mode keeps it on the map surface. Updates begin 0.5 s after Start through a
 * timer, or whenever setValid changes the flag.
 */
using UnityEngine;

public class LookForwardComponent : MonoBehaviour {
  Vector3 prevPos_;
  bool isValid_;
  public float rotationSpeed_ = 1.0f;

  public bool isValid(){return isValid_;}
  public void setValid(bool arg){isValid_ = arg;}

  void Start(){
    prevPos_ = transform.position;
    SimpleTimer.setTimer(0.5f, () => {isValid_ = true;});
  }

  void Update () {
    if(!isValid_) return;
    //位置の変化が十分に大きい場合は向きを更新
    Vector3 rel = transform.position - prevPos_;
    // Moves under 0.01 per frame are ignored, so small jitter does not turn the object; the slerp
    // fraction is deltaTime × rotationSpeed_.
    if(rel.magnitude > 0.01){
        transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (rel), Time.deltaTime	* rotationSpeed_);
    }
    prevPos_ = transform.position;

    //つねにマップの上にいるように位置調整
    if (OnlineManager.isMMOMode && isValid_)
    {
      float height = MapManager.manager.GetMeshPosition(prevPos_).y;
      // A NaN height leaves the position unchanged for this frame.
      if (float.IsNaN(height)) return;
      gameObject.transform.position = new Vector3(
        gameObject.transform.position.x,
        height,
        gameObject.transform.position.z);

      // Only the yaw is kept, so the object stays upright.
      gameObject.transform.eulerAngles = new Vector3(0f, gameObject.transform.eulerAngles.y, 0);
    }
  }
}
