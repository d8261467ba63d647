/*
 * Stores a facing direction in the x-z plane and converts between that vector, a float radian
 * angle measured from +x via atan2(z, x), an integer angle in ten-thousandths of a radian, and a
 * Unity Euler yaw.
 */
using System;
using UnityEngine;

// 模型面朝方向接口，使用x-z平面上的朝向来定义

public class SD_EntityAngle {
	private Vector3 m_direction;

	public SD_EntityAngle() {
		m_direction = Vector3.zero;
	}

	public SD_EntityAngle(Vector3 view) {
		m_direction = view;
	}

	// 弧度转浮点弧度
	public static float dir_i2f(int dir) {
		return (dir * 0.0001f);
	}

	// 浮点弧度转弧度
	public static int dir_f2i(float dir) {
		// The cast truncates toward zero, and negatives wrap by 62832, about 2π×10000, so -0.5
		// gives 57832.
		int dret = (int)(dir * 10000);
		if (dret < 0) {
			dret += 62832;
		}
		return dret;
	}

	// 去方向
	public static SD_EntityAngle from_dir(int dir) {
		SD_EntityAngle eret = new SD_EntityAngle();
		eret._from_dir(dir_i2f(dir));
		return eret;
	}

	// 去方向
	public static SD_EntityAngle from_euler(float angle) {
		SD_EntityAngle eret = new SD_EntityAngle();
		eret._from_euler(angle);
		return eret;
	}

	// 设置方向
	void _from_dir(float dir) {
		m_direction.y = 0f;
		m_direction.x = Mathf.Cos(dir);
		m_direction.z = Mathf.Sin(dir);
		m_direction.Normalize();
	}

	// 设置方向
	void _from_euler(float angle_y) {
		m_direction = Quaternion.Euler(0, angle_y, 0) * Vector3.forward;
		m_direction.Normalize();
	}

	// 转换成方向
	public int to_dir() {
		return dir_f2i(to_dir_f());
	}

	// 转换成方向
	public float to_dir_f() {
		double radian = Math.Atan2(m_direction.z, m_direction.x);
		// Negative atan2 results get 2π added, giving an angle in [0, 2π).
		radian = radian >= 0 ? radian : (Mathf.PI * 2 + radian);
		return (float)radian;
	}

	// 转换成角度
	public float to_euler() {
		// Euler yaw is measured from +z, not from +x as in to_dir_f.
		Quaternion qua = Quaternion.LookRotation(m_direction, Vector3.up);
		return qua.eulerAngles.y;
	}

	public Vector3 view {
		get { return m_direction; }
		set { m_direction = value; }
	}
}
