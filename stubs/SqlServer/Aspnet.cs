// SQL Server stand-in (stubs/SqlServer): the aspnet_* stored procedures that Mono's SqlMembershipProvider
// and SqlRoleProvider call (the part of the database aspnet_regsql installs), written in C# over the
// standard aspnet_* tables. Dates are the UTC values the providers pass.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlServerStandIn
{
	static class Aspnet
	{
		static readonly TipoSql Nv = TipoSql.NVarChar, Bit = TipoSql.Bit, Dt = TipoSql.DateTime, Id = TipoSql.Guid, Int = TipoSql.Int;
		const string Data0 = "1754-01-01";

		const string DoUsuario = " FROM aspnet_Applications a JOIN aspnet_Users u ON u.ApplicationId = a.ApplicationId JOIN aspnet_Membership m ON m.UserId = u.UserId"
			+ " WHERE a.LoweredApplicationName = lower(@app) AND u.LoweredUserName = lower(@user)";

		const string ColunasUsuario = "m.Email, m.PasswordQuestion, m.Comment, m.IsApproved, m.CreateDate, m.LastLoginDate, u.LastActivityDate, m.LastPasswordChangedDate, u.UserId, m.IsLockedOut, m.LastLockoutDate";
		static readonly TipoSql[] TiposUsuario = { Nv, Nv, Nv, Bit, Dt, Dt, Dt, Dt, Id, Bit, Dt };

		public static List<Resultado> Chamar(Banco b, string nome, Dictionary<string, object> a, Dictionary<string, object> saidas)
		{
			var r = new List<Resultado>();
			object app = Arg(a, "@ApplicationName"), user = Arg(a, "@UserName"), agora = Arg(a, "@CurrentTimeUtc");
			switch (nome.ToLowerInvariant())
			{
				case "aspnet_checkschemaversion":
					return Ret(r, b.Q("SELECT 1 FROM aspnet_SchemaVersions WHERE Feature = lower(@f) AND CompatibleSchemaVersion = @v", "@f", Arg(a, "@Feature"), "@v", Arg(a, "@CompatibleSchemaVersion")).Count > 0 ? 0 : 1);

				case "aspnet_membership_getuserbyname":
					if (Bool(a, "@UpdateLastActivity"))
						b.X("UPDATE aspnet_Users SET LastActivityDate = @now WHERE UserId IN (SELECT u.UserId" + DoUsuario + ")", "@app", app, "@user", user, "@now", agora);
					var l = b.Q("SELECT " + ColunasUsuario + DoUsuario + " LIMIT 1", "@app", app, "@user", user);
					r.Add(Tabela(ColunasUsuario, TiposUsuario, l));
					return Ret(r, l.Count > 0 ? 0 : -1);

				case "aspnet_membership_getpasswordwithformat":
					l = b.Q("SELECT m.Password, m.PasswordFormat, m.PasswordSalt, m.FailedPasswordAttemptCount, m.FailedPasswordAnswerAttemptCount, m.IsApproved, m.LastLoginDate, u.LastActivityDate, u.UserId" + DoUsuario, "@app", app, "@user", user);
					if (l.Count == 0) return Ret(r, 1);
					if (Bool(a, "@UpdateLastLoginActivityDate") && Conv.Bool(l[0][5]))
					{
						b.X("UPDATE aspnet_Membership SET LastLoginDate = @now WHERE UserId = @id", "@now", agora, "@id", l[0][8]);
						b.X("UPDATE aspnet_Users SET LastActivityDate = @now WHERE UserId = @id", "@now", agora, "@id", l[0][8]);
					}
					r.Add(Tabela("Password, PasswordFormat, PasswordSalt, FailedPasswordAttemptCount, FailedPasswordAnswerAttemptCount, IsApproved, LastLoginDate, LastActivityDate",
						new[] { Nv, Int, Nv, Int, Int, Bit, Dt, Dt }, l.Select(x => x.Take(8).ToArray()).ToList()));
					return Ret(r, 0);

				case "aspnet_membership_updateuserinfo":
					return Ret(r, AtualizarInfo(b, a, app, user, agora));

				case "aspnet_membership_getpassword":
				case "aspnet_membership_resetpassword":
					// No password answer: the site's membership requires no question and answer.
					l = b.Q("SELECT u.UserId, m.IsLockedOut, m.PasswordAnswer, m.Password, m.PasswordFormat" + DoUsuario, "@app", app, "@user", user);
					if (l.Count == 0) return Ret(r, 1);
					if (Conv.Bool(l[0][1])) return Ret(r, 99);
					if (nome.EndsWith("getpassword", StringComparison.OrdinalIgnoreCase))
					{
						r.Add(Tabela("Password, PasswordFormat", new[] { Nv, Int }, new List<object[]> { new[] { l[0][3], l[0][4] } }));
						return Ret(r, 0);
					}
					b.X("UPDATE aspnet_Membership SET Password = @p, PasswordFormat = @f, PasswordSalt = @s, LastPasswordChangedDate = @now, FailedPasswordAnswerAttemptCount = 0, FailedPasswordAnswerAttemptWindowStart = @d0 WHERE UserId = @id",
						"@p", Arg(a, "@NewPassword"), "@f", Arg(a, "@PasswordFormat"), "@s", Arg(a, "@PasswordSalt"), "@now", agora, "@d0", Data0, "@id", l[0][0]);
					return Ret(r, 0);

				case "aspnet_membership_setpassword":
					object id = IdUsuario(b, app, user);
					if (id == null) return Ret(r, 1);
					b.X("UPDATE aspnet_Membership SET Password = @p, PasswordFormat = @f, PasswordSalt = @s, LastPasswordChangedDate = @now WHERE UserId = @id",
						"@p", Arg(a, "@NewPassword"), "@f", Arg(a, "@PasswordFormat"), "@s", Arg(a, "@PasswordSalt"), "@now", agora, "@id", id);
					return Ret(r, 0);

				case "aspnet_membership_unlockuser":
					id = IdUsuario(b, app, user);
					if (id == null) return Ret(r, 1);
					b.X("UPDATE aspnet_Membership SET IsLockedOut = 0, FailedPasswordAttemptCount = 0, FailedPasswordAttemptWindowStart = @d0, FailedPasswordAnswerAttemptCount = 0,"
						+ " FailedPasswordAnswerAttemptWindowStart = @d0, LastLockoutDate = @d0 WHERE UserId = @id", "@d0", Data0, "@id", id);
					return Ret(r, 0);

				case "aspnet_membership_createuser":
					return Ret(r, CriarUsuario(b, a, app, user, saidas));

				case "aspnet_users_deleteuser":
					return Ret(r, ApagarUsuario(b, a, app, user, saidas));

				case "aspnet_usersinroles_getrolesforuser":
					id = IdUsuario(b, app, user, false);
					if (id == null) return Ret(r, 1);
					r.Add(Tabela("RoleName", new[] { Nv }, b.Q("SELECT r.RoleName FROM aspnet_UsersInRoles ur JOIN aspnet_Roles r ON r.RoleId = ur.RoleId WHERE ur.UserId = @id ORDER BY r.RoleName", "@id", id)));
					return Ret(r, 0);

				case "aspnet_usersinroles_isuserinrole":
					id = IdUsuario(b, app, user, false);
					if (id == null) return Ret(r, 2);
					object papel = IdPapel(b, app, Arg(a, "@RoleName"));
					if (papel == null) return Ret(r, 3);
					return Ret(r, b.Q("SELECT 1 FROM aspnet_UsersInRoles WHERE UserId = @u AND RoleId = @r", "@u", id, "@r", papel).Count > 0 ? 1 : 0);

				case "aspnet_usersinroles_adduserstoroles":
				case "aspnet_usersinroles_removeusersfromroles":
					return Ret(r, Associar(b, a, app, nome.EndsWith("addusersToRoles", StringComparison.OrdinalIgnoreCase), agora));

			}
			return null;
		}

		static object Arg(Dictionary<string, object> a, string n) { return a.TryGetValue(n, out object v) && v != null && !(v is DBNull) ? v : null; }
		static bool Bool(Dictionary<string, object> a, string n) { object v = Arg(a, n); return v != null && Conv.Bool(Conv.Armazenar(v)); }

		static List<Resultado> Ret(List<Resultado> r, int valor)
		{
			r.Add(new Resultado { Retorno = valor });
			return r;
		}

		static Resultado Tabela(string nomes, TipoSql[] tipos, List<object[]> linhas)
		{
			var n = nomes.Split(',').Select(x => x.Trim()).Select(x => x.Substring(x.IndexOf('.') + 1)).ToArray();
			return new Resultado { Colunas = n.Select((x, i) => new Coluna(x, tipos[i])).ToList(), Linhas = linhas, Afetadas = linhas.Count, Comando = 0xC1 };
		}

		static object IdAplicacao(Banco b, object app, bool criar)
		{
			var l = b.Q("SELECT ApplicationId FROM aspnet_Applications WHERE LoweredApplicationName = lower(@app)", "@app", app);
			if (l.Count > 0) return l[0][0];
			if (!criar) return null;
			string id = Guid.NewGuid().ToString().ToUpperInvariant();
			b.X("INSERT INTO aspnet_Applications (ApplicationName, LoweredApplicationName, ApplicationId) VALUES (@app, lower(@app), @id)", "@app", app, "@id", id);
			return id;
		}

		/// <summary>UserId of a member (with a membership row), or of any user when membro is false.</summary>
		static object IdUsuario(Banco b, object app, object user, bool membro = true)
		{
			string sql = membro ? "SELECT u.UserId" + DoUsuario
				: "SELECT u.UserId FROM aspnet_Applications a JOIN aspnet_Users u ON u.ApplicationId = a.ApplicationId WHERE a.LoweredApplicationName = lower(@app) AND u.LoweredUserName = lower(@user)";
			var l = b.Q(sql, "@app", app, "@user", user);
			return l.Count > 0 ? l[0][0] : null;
		}

		static object IdPapel(Banco b, object app, object papel)
		{
			var l = b.Q("SELECT r.RoleId FROM aspnet_Roles r JOIN aspnet_Applications a ON a.ApplicationId = r.ApplicationId WHERE a.LoweredApplicationName = lower(@app) AND r.LoweredRoleName = lower(@r)", "@app", app, "@r", papel);
			return l.Count > 0 ? l[0][0] : null;
		}

		static object NovoUsuario(Banco b, object appId, object user, object id, object data)
		{
			id ??= Guid.NewGuid();
			b.X("INSERT INTO aspnet_Users (ApplicationId, UserId, UserName, LoweredUserName, MobileAlias, IsAnonymous, LastActivityDate) VALUES (@a, @id, @u, lower(@u), NULL, 0, @d)",
				"@a", appId, "@id", id, "@u", user, "@d", data);
			return Conv.Armazenar(id);
		}

		static int CriarUsuario(Banco b, Dictionary<string, object> a, object app, object user, Dictionary<string, object> saidas)
		{
			object appId = IdAplicacao(b, app, true);
			object criado = Arg(a, "@CreateDate");
			object id = null;
			var l = b.Q("SELECT UserId FROM aspnet_Users WHERE ApplicationId = @a AND LoweredUserName = lower(@u)", "@a", appId, "@u", user);
			if (l.Count > 0)
			{
				id = l[0][0];
				if (b.Q("SELECT 1 FROM aspnet_Membership WHERE UserId = @id", "@id", id).Count > 0) return 6;
			}
			else
			{
				object pedido = Arg(a, "@UserId");
				if (pedido != null && b.Q("SELECT 1 FROM aspnet_Users WHERE UserId = @id", "@id", pedido).Count > 0) return 10;
				id = NovoUsuario(b, appId, user, pedido, criado);
			}
			object email = Arg(a, "@Email");
			// When the user is new, NovoUsuario has already inserted the aspnet_Users row before
			// this e-mail check returns 7, and with no transaction that row stays. The real
			// procedure runs in a transaction and rolls back on any error code, so nothing is left
			// behind there.
			if (Bool(a, "@UniqueEmail") && b.Q("SELECT 1 FROM aspnet_Membership WHERE ApplicationId = @a AND LoweredEmail = lower(@e)", "@a", appId, "@e", email).Count > 0) return 7;
			b.X("INSERT INTO aspnet_Membership (ApplicationId, UserId, Password, PasswordSalt, Email, LoweredEmail, PasswordQuestion, PasswordAnswer, PasswordFormat, IsApproved, IsLockedOut,"
				+ " CreateDate, LastLoginDate, LastPasswordChangedDate, LastLockoutDate, FailedPasswordAttemptCount, FailedPasswordAttemptWindowStart, FailedPasswordAnswerAttemptCount,"
				+ " FailedPasswordAnswerAttemptWindowStart) VALUES (@a, @id, @p, @s, @e, lower(@e), @q, @r, @f, @ap, 0, @c, @c, @c, @d0, 0, @d0, 0, @d0)",
				"@a", appId, "@id", id, "@p", Arg(a, "@Password"), "@s", Arg(a, "@PasswordSalt"), "@e", email, "@q", Arg(a, "@PasswordQuestion"), "@r", Arg(a, "@PasswordAnswer"),
				"@f", Arg(a, "@PasswordFormat") ?? 0, "@ap", Arg(a, "@IsApproved") ?? true, "@c", criado, "@d0", Data0);
			saidas["@UserId"] = Conv.Guid(id);
			return 0;
		}

		/// <summary>Counts a failed password (lockout after MaxInvalidPasswordAttempts within PasswordAttemptWindow minutes) or clears the counts.</summary>
		static int AtualizarInfo(Banco b, Dictionary<string, object> a, object app, object user, object agora)
		{
			var l = b.Q("SELECT u.UserId, m.IsLockedOut, m.FailedPasswordAttemptCount, m.FailedPasswordAttemptWindowStart, m.FailedPasswordAnswerAttemptCount" + DoUsuario, "@app", app, "@user", user);
			if (l.Count == 0) return 1;
			object id = l[0][0];
			if (Conv.Bool(l[0][1])) return 0;
			if (!Bool(a, "@IsPasswordCorrect"))
			{
				DateTime inicio = Conv.Data(l[0][3]) ?? new DateTime(1754, 1, 1);
				DateTime now = (DateTime?)Arg(a, "@CurrentTimeUtc") ?? DateTime.UtcNow;
				long n = now > inicio.AddMinutes(Conv.Long(Arg(a, "@PasswordAttemptWindow") ?? 10)) ? 1 : Conv.Long(l[0][2]) + 1;
				bool bloquear = n >= Conv.Long(Arg(a, "@MaxInvalidPasswordAttempts") ?? 5);
				b.X("UPDATE aspnet_Membership SET FailedPasswordAttemptCount = @n, FailedPasswordAttemptWindowStart = @now, IsLockedOut = @b, LastLockoutDate = CASE WHEN @b = 1 THEN @now ELSE LastLockoutDate END WHERE UserId = @id",
					"@n", n, "@now", agora, "@b", bloquear, "@id", id);
			}
			else if (Conv.Long(l[0][2]) > 0 || Conv.Long(l[0][4]) > 0)
				b.X("UPDATE aspnet_Membership SET FailedPasswordAttemptCount = 0, FailedPasswordAttemptWindowStart = @d0, FailedPasswordAnswerAttemptCount = 0, FailedPasswordAnswerAttemptWindowStart = @d0, LastLockoutDate = @d0 WHERE UserId = @id",
					"@d0", Data0, "@id", id);
			if (Bool(a, "@UpdateLastLoginActivityDate"))
			{
				b.X("UPDATE aspnet_Users SET LastActivityDate = @d WHERE UserId = @id", "@d", Arg(a, "@LastActivityDate"), "@id", id);
				b.X("UPDATE aspnet_Membership SET LastLoginDate = @d WHERE UserId = @id", "@d", Arg(a, "@LastLoginDate"), "@id", id);
			}
			return 0;
		}

		static int ApagarUsuario(Banco b, Dictionary<string, object> a, object app, object user, Dictionary<string, object> saidas)
		{
			object id = IdUsuario(b, app, user, false);
			int n = 0;
			if (id != null)
			{
				long mascara = Conv.Long(Arg(a, "@TablesToDeleteFrom") ?? 1L);
				var tabelas = new[] { (1L, "aspnet_Membership"), (2L, "aspnet_UsersInRoles"), (4L, "aspnet_Profile"), (8L, "aspnet_PersonalizationPerUser") };
				foreach (var (bit, tabela) in tabelas)
					if ((mascara & bit) != 0 && b.Q("SELECT 1 FROM sqlite_master WHERE type = 'table' AND name = @t COLLATE NOCASE", "@t", tabela).Count > 0 && b.X("DELETE FROM " + tabela + " WHERE UserId = @id", "@id", id) > 0)
						n++;
				// aspnet_Users is deleted whenever no membership or role rows remain, whatever the
				// mask says. For example, the default mask 1 removes the membership row and then
				// the user, if that user is in no role. The real procedure deletes from
				// aspnet_Users only when all four bits are set (mask 15).
				bool resta = tabelas.Take(2).Any(t => b.Q("SELECT 1 FROM " + t.Item2 + " WHERE UserId = @id", "@id", id).Count > 0);
				if (!resta && b.X("DELETE FROM aspnet_Users WHERE UserId = @id", "@id", id) > 0) n++;
			}
			saidas["@NumTablesDeletedFrom"] = n;
			return 0;
		}

		/// <summary>aspnet_UsersInRoles_AddUsersToRoles / _RemoveUsersFromRoles with comma-separated names.</summary>
		static int Associar(Banco b, Dictionary<string, object> a, object app, bool incluir, object agora)
		{
			string[] Nomes(string n) => (Conv.Str(Arg(a, n)) ?? "").Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
			var papeis = Nomes("@RoleNames").Select(x => IdPapel(b, app, x)).ToList();
			var usuarios = Nomes("@UserNames").Select(x => (x, IdUsuario(b, app, x, false))).ToList();
			if (papeis.Contains(null)) return 2;
			if (!incluir && usuarios.Any(u => u.Item2 == null)) return 1;
			object appId = IdAplicacao(b, app, incluir);
			// Missing users are created here before the membership check below, so a return of 3
			// keeps any users it just created. The real procedure undoes them by rolling back its
			// transaction.
			var ids = usuarios.Select(u => u.Item2 ?? NovoUsuario(b, appId, u.x, null, agora)).ToList();
			foreach (object u in ids)
				foreach (object p in papeis)
					if ((b.Q("SELECT 1 FROM aspnet_UsersInRoles WHERE UserId = @u AND RoleId = @r", "@u", u, "@r", p).Count > 0) == incluir) return 3;
			foreach (object u in ids)
				foreach (object p in papeis)
					b.X(incluir ? "INSERT INTO aspnet_UsersInRoles (UserId, RoleId) VALUES (@u, @r)" : "DELETE FROM aspnet_UsersInRoles WHERE UserId = @u AND RoleId = @r", "@u", u, "@r", p);
			return 0;
		}
	}
}
