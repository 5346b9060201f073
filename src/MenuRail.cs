/*
 * Scrolls a rail sprite's texture in step with a followed robot's horizontal movement. Each
 * LateUpdate adds the robot's x change, times one over the sprite's x scale, to the UV offset.
 * With scale 4, a 2-unit move adds 0.5 to uvPosition.x.
 */
using UnityEngine;

public class MenuRail : BaseMonoBehaviour {
    public Transform robotToFollow;
    public PlaneXY sprite;
    private float lastRobotX;
    private float posToUvRatio;

    protected void Start() {
        lastRobotX = robotToFollow.position.x;

        posToUvRatio = (
            1f
            /
            sprite.transform.localScale.x
        );
    }

    protected void LateUpdate() {
        float robotX = robotToFollow.position.x;

        sprite.uvPosition.x += 
            (robotX - lastRobotX)
            *
            posToUvRatio
        ;

        lastRobotX = robotX;
    }
}
