/*
 * Stores and retrieves expert advisors through the remote Service, keying each record as "Expert
 * Advisor: " plus the name and passing the frmMain client credentials. Loading takes two steps:
 * LoadExpertAdvisors lists names from the user's and the public records as name-only stubs, then
 * LoadExpertAdvisor fetches one stub's XML and fills it in. Saving serializes the advisor to XML
 * under the public or the user's license, and deleting writes empty data to the same key. Service
 * failures in the single-advisor calls are rethrown as ExpertAdvisorIOException carrying the
 * original message.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using M4.jalvador.platform;

namespace M4
{
	internal class ExpertAdvisorIOException : System.Exception
	{
		public ExpertAdvisorIOException(string message)
			: base(message)
		{
		}
	}

	internal class ExpertAdvisorIO
	{
		readonly Service svc = new Service();

		/// <summary>Load expert advisors for current user and expert advisors shared publicaly</summary>
		/// <returns>Dictionary of Expert Advisors</returns>
		public Dictionary<string, ExpertAdvisor> LoadExpertAdvisors()
		{
			Dictionary<string, ExpertAdvisor> ret = new Dictionary<string, ExpertAdvisor>(); // key = expert_advisor.name, value = ExpertAdvisor

			ExpertAdvisor ea =null;

			// Counts down once per failed listing. An empty dictionary comes back early only when
			// both listings throw, so one working source still yields results.
			int loadExpertAdvisorErrors = 2;
			string[] ren = null;
			try
			{
				object[] rawResult = svc.ListUserData(frmMain.ClientID, frmMain.ClientPassword, frmMain.LicenseKey);
				if (rawResult != null)
				{
					ren = new string[rawResult.Length];
					for (int i = 0; i < rawResult.Length; i++)
					{
						ren[i] = rawResult[i].ToString();
					}
				}
			}
			catch (Exception ex)
			{
				loadExpertAdvisorErrors--;
			}

			string[] repr = null;
			try
			{
				object[] rawResult = svc.ListPublicData("Expert Advisor:");
				if (rawResult != null)
				{
					repr = new string[rawResult.Length];
					for (int i = 0; i < rawResult.Length; i++)
					{
						repr[i] = rawResult[i].ToString();
					}
				}
			}
			catch (Exception ex)
			{
				loadExpertAdvisorErrors--;
			}

			if (loadExpertAdvisorErrors == 0)
				return ret;

			// User entries go in first and public ones after, so a public advisor with the same
			// name replaces the user stub. A name over 200 characters makes the Name setter throw
			// out of this method.
			if (ren != null)
			{
				ea = new ExpertAdvisor();
				for (int i = 0; i <= ren.Length - 1; i++)
				{
					if (ren[i].StartsWith("Expert Advisor: "))
					{
						ea = new ExpertAdvisor();
						ea.Name = ren[i].Replace("Expert Advisor: ", "");
						if (ea != null)
							ret[ea.Name] = ea; // always keep lastest!
					}
				}
			}
			
			if (repr != null)
			{
				for (int i = 0; i <= repr.Length - 1; i++)
				{
					if (repr[i].StartsWith("Expert Advisor: "))
					{
						ea = new ExpertAdvisor();
						ea.Name = repr[i].Replace("Expert Advisor: ", "");
						// LoadExpertAdvisor checks this "Public" marker to fetch from public data
						// instead of user data.
						ea.License = "Public";
						if (ea != null)
							ret[ea.Name] = ea; // always keep lastest!
					}
				}

			}

			return ret;
		}

		/// <summary>Fetch the scripts of an expert advisor listed by LoadExpertAdvisors</summary>
		/// <param name="ea">Expert advisor; filled in place and marked Loaded</param>
		public ExpertAdvisor LoadExpertAdvisor(ExpertAdvisor ea)
		{
			// A loaded advisor comes back unchanged, so repeated calls do not refetch.
			if (ea == null || ea.Loaded)
				return ea;
			string data;
			try
			{
				data = ea.License == "Public"
					? svc.GetPublicData("Expert Advisor: " + ea.Name)
					: svc.GetUserData(frmMain.ClientID, frmMain.ClientPassword, frmMain.LicenseKey, "Expert Advisor: " + ea.Name);
			}
			catch (Exception ex)
			{
				throw new ExpertAdvisorIOException(ex.Message);
			}
			// An empty record, such as DeleteExpertAdvisor writes, is reported as having no data.
			if (string.IsNullOrEmpty(data))
				throw new ExpertAdvisorIOException("The '" + ea.Name + "' expert advisor has no data");
			ExpertAdvisor saved = (ExpertAdvisor)new XmlSerializer(typeof(ExpertAdvisor)).Deserialize(new StringReader(data));
			// Name is kept from the stub. Description falls back to empty because its setter reads
			// Length and would fail on null. License is replaced by the stored value.
			ea.Description = saved.Description ?? "";
			ea.BuyScript = saved.BuyScript;
			ea.SellScript = saved.SellScript;
			ea.Message = saved.Message;
			ea.License = saved.License;
			ea.IsPublic = saved.IsPublic;
			ea.Loaded = true;
			return ea;
		}

		/// <summary>Save expert advisor</summary>
		/// <param name="ea">Expert advisor</param>
		public void SaveExpertAdvisor(ExpertAdvisor ea)
		{
			if (ea == null)
				return;
			// Serialization runs outside the try, so its exceptions are not wrapped in
			// ExpertAdvisorIOException.
			XmlSerializer serializer = new XmlSerializer(typeof(ExpertAdvisor));
			StringWriter output = new StringWriter();
			serializer.Serialize(output, ea);
			string data = output.ToString();
			try
			{
				// Public advisors are written under the "Public" license, others under the user's
				// license key.
				string license = ea.IsPublic ? "Public" : frmMain.LicenseKey;
				svc.SetUserData(frmMain.ClientID, frmMain.ClientPassword, license, "Expert Advisor: " + ea.Name, data);
			}
			catch (Exception ex)
			{
				throw new ExpertAdvisorIOException(ex.Message);
			}
		}

		/// <summary>Delete expert advisor</summary>
		/// <param name="ea">Expert advisor that is to be deleted</param>
		public void DeleteExpertAdvisor(ExpertAdvisor ea)
		{
			// A public advisor can be deleted only when the user's license key contains its
			// License string.
			if (ea.IsPublic && !frmMain.LicenseKey.Contains(ea.License))
				throw new ExpertAdvisorIOException("You do not have permission to delete this expert advisor");
			try
			{
				string license = ea.IsPublic ? "Public" : frmMain.LicenseKey;
				svc.SetUserData(frmMain.ClientID, frmMain.ClientPassword, license, "Expert Advisor: " + ea.Name, "");
			}
			catch (Exception ex)
			{
				throw new ExpertAdvisorIOException(ex.Message);
			}

		}
	}

}
