/*
 * Drives a building health bar on a UISlider. InitHealthBar stores the maximum once, and later
 * health values are turned into a fraction of it and clamped before display.
 */
using UnityEngine;

public class BuildingHealth : MonoBehaviour {
	
	int m_maxHealth = 0;
	
	public void Setvisibility(float amount){
		this.gameObject.GetComponent<UIPanel> ().alpha = amount;
	}
	public void SetHealthBarActive(bool state){
		this.gameObject.SetActive (state);
	}
	public void InitHealthBar(int maxHealth){
		m_maxHealth = maxHealth;
		float amount = (float)m_maxHealth/(float)m_maxHealth;
		UpdateBuildingHealth (amount);
		
	}

	public void UpdateHealthBar(int currentHealth){


		float amount = (float)currentHealth / (float)m_maxHealth;
		
		UpdateBuildingHealth(amount);

	}

	public void UpdateBuildingHealth(float currentHealth){
		// Keeps the slider between 0.01 and 1: a value of 0 or -5 shows 0.01, and 1.3 shows 1.
		if (currentHealth <= 0) {
			currentHealth = 0.01f;
		}
		if (currentHealth >= 1) {
			currentHealth = 1;
		}
		gameObject.GetComponent<UISlider> ().sliderValue = currentHealth;
	}

}
